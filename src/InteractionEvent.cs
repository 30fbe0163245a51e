using System;
using UnityEngine.Events;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 An event that hands an <see cref="Interaction"/> to its listeners.
    /// </summary>
    [Serializable]
    public class InteractionEvent : UnityEvent<Interaction>
    {
    }
}
