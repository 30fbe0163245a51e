namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Screen of creating a fighter.
    /// </summary>
    public class FighterCreationHud : HudController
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
