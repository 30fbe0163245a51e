namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Screen of choosing and switching fighters.
    /// </summary>
    public class FighterManagementHud : HudController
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
