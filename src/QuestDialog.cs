using System;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Dialog of the quests; raises <see cref="QuestClaimed"/> when one is claimed.
    /// </summary>
    public class QuestDialog : Dialog
    {
        #region Events
        public event Action QuestClaimed = () => { };
        #endregion
    }
}
