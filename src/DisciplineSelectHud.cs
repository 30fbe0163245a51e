namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Screen of choosing a discipline to train.
    /// </summary>
    public class DisciplineSelectHud : HudController
    {
        #region Methods
        public override void BeginHud()
        {
            base.BeginHud();
            BeginScreen();
        }
        #endregion
    }
}
