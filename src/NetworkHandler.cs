/*
 * Wraps Unity's legacy Network calls: Connect and Host start a client or a server, and Unity's
 * network messages set the shared static Connected flag that UI such as the connection panel
 * reads.
 */
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// Universal networking handler.
    /// </summary>
    public class NetworkHandler : PrefabSingleton<NetworkHandler>
    {
        /// <summary>
        /// Whether we're connected.
        /// </summary>
        public static bool Connected { get; private set; }

        private void OnConnectedToServer()
        {
            Connected = true;
        }

        private void OnServerInitialized()
        {
            Connected = true;
        }

        private void OnDisconnectedFromServer()
        {
            Connected = false;
        }

        public void Connect(string ip, int port)
        {
            Network.Connect(ip, port);
        }

        public void Host(int port)
        {
            // Allows four incoming connections; the true argument asks the legacy API to use NAT
            // punchthrough.
            Network.InitializeServer(4, port, true);
        }

        public void Post()
        {
            GetComponent<LogDisplay>().Test();
        }
    }
}
