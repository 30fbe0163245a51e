namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Screen of the title screen.
    /// </summary>
    public class TitleHud : HudController
    {
        #region Methods
        /// <summary>Plays the title in and gives the input back, which the boot turned off.</summary>
        public override void BeginHud()
        {
            base.BeginHud();
            BeginScreen();
        }

        /// <summary>The player's tap on the title goes to the hub, or to fighter creation for a player with no fighter.</summary>
        public void OnBtnPlay(Interaction eventData)
        {
            if (GameState.Fighter == null)
                ToScreen<FighterCreationHud>();
            else
                ToScreen<GymHud>();
        }
        #endregion
    }
}
