/*
 * Looks for a GameObject named after the IronSourceEvents type and, only when GameObject.Find
 * returns nothing, creates one under the shared singleton parent and adds that component, so
 * repeated calls reuse the object found by name.
 */
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    public static class IronSourceEventsReceiver
    {
        public static void Create()
        {
            var name = typeof(IronSourceEvents).Name;
            var gameObject = GameObject.Find(name);
            if (gameObject == null)
            {
                gameObject = new GameObject(name);
                gameObject.transform.SetParent(SingletonParent.GetParent());
                gameObject.AddComponent<IronSourceEvents>();
            }
        }
    }
}
