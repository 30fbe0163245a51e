/*
 * Draws an immediate-mode connection panel: while NetworkHandler reports no connection, it edits
 * an address and port and passes Connect or Host presses to the handler on the "Network" object;
 * once connected, it shows the peer count. Awake looks that object up, so it must exist by then.
 */
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    public class Connector : MonoBehaviour
    {
        private NetworkHandler m_Handler;

        [SerializeField]
        private string m_ConnectionIP = "127.0.0.1";

        [SerializeField]
        private int m_PortNumber = 8632;

        void Awake()
        {
            m_Handler = GameObject.Find("Network").GetComponent<NetworkHandler>();
        }

        void OnGUI()
        {
            if (!NetworkHandler.Connected)
            {
                m_ConnectionIP = GUILayout.TextField(m_ConnectionIP);
                // A non-numeric entry makes TryParse store 0 in the port.
                int.TryParse(GUILayout.TextField(m_PortNumber.ToString()), out m_PortNumber);

                if (GUILayout.Button("Connect"))
                {
                    m_Handler.Connect(m_ConnectionIP, m_PortNumber);
                }

                if (GUILayout.Button("Host"))
                {
                    m_Handler.Host(m_PortNumber);
                }
            }
            else
            {
                GUILayout.Label("Connections: " + Network.connections.Length.ToString());
            }
        }
    }
}
