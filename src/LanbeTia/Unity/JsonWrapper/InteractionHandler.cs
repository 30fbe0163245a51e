using System;
using LanbeTia.Unity.Mmaf;

namespace LanbeTia.Unity.JsonWrapper
{
    /// <summary>
    /// 『Mmaf』 The serialised events of one kind of press on a button: when it begins, each frame
    /// it is held, and when it ends.
    /// </summary>
    [Serializable]
    public class InteractionHandler
    {
        #region Fields
        public InteractionEvent Begin = new InteractionEvent();
        public InteractionEvent Hold = new InteractionEvent();
        public InteractionEvent End = new InteractionEvent();
        #endregion
    }
}
