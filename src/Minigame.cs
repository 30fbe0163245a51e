using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// The base of a minigame. Initialise reads the session, starts the game after its initial
    /// delay and sets the hud's timer to the session's time, which ends the game when it runs
    /// out. Completed patterns score the session's increment times the multiplier, which rises
    /// up to the session's maximum and falls back to its minimum; the score is the attempt's
    /// result for <see cref="TrainingInfo"/>.
    /// </summary>
    public abstract class Minigame : MonoBehaviour
    {
        #region Constants
        /// <summary>The alpha of faded parts.</summary>
        protected const float AlphaMin = 0.3f;
        #endregion

        #region Fields
        protected MinigameSession m_Session;
        protected MinigameHud m_Hud;
        protected MinigameFighterController m_PlayerController;
        protected int m_CurrentPattern;

        private MinigameTextEffects m_TextEffects;
        #endregion

        #region Properties
        public int Score { get; private set; }
        public int Multiplier { get; private set; }
        public bool Pressable { get; protected set; }

        /// <summary>Whether this is the daily leaderboard's minigame.</summary>
        public bool IsDaily { get { return this.m_Session != null && this.m_Session == DailyLeaderboardHud.Session; } }
        #endregion

        #region Unity
        protected virtual void Awake()
        {
            this.m_TextEffects = this.GetComponentInChildren<MinigameTextEffects>(true);
        }

        protected virtual void Update()
        {
            if (this.m_Hud != null)
                this.m_Hud.GameTimer.Update(Time.deltaTime);
        }
        #endregion

        #region Methods
        public virtual void Initialise(MinigameHud hud, MinigameSession session)
        {
            this.m_Hud = hud;
            this.m_Session = session;
            this.m_PlayerController = CanvasSingleton<MinigameManager>.Instance.PlayerController;
            this.Score = 0;
            this.Multiplier = session.Multiplier;
            this.AssignParameters();

            hud.GameTimer.ClearEvents();
            hud.GameTimer.Initialise(session.SessionTime);
            hud.GameTimer.Complete += this.EndMinigame;
            this.WaitFor(session.InitialDelay, this.StartMinigame);
        }

        public virtual void StartMinigame()
        {
            this.Pressable = true;
            this.m_Hud.GameTimer.Toggle(true);
        }

        public virtual void EndMinigame()
        {
            this.Pressable = false;
            this.m_Hud.GameTimer.Toggle(false);
            Singleton<TrainingInfo>.Instance.Score = this.Score;
        }

        public virtual void OnBtnInput(Interaction eventData)
        {
        }

        protected virtual void AssignParameters()
        {
        }

        protected virtual void CompletePattern()
        {
            this.m_CurrentPattern++;
        }

        protected void IncreaseScore()
        {
            this.IncreaseScore(this.m_Session.ScoreIncrement);
        }

        protected void IncreaseScore(int amount, bool multiply = true)
        {
            this.Score += multiply ? amount * this.Multiplier : amount;
        }

        protected void IncreaseMultiplier()
        {
            this.Multiplier = (this.Multiplier + 1).Min(this.m_Session.MaxMultiplier);
        }

        protected void DecreaseMultiplier(int amount)
        {
            this.Multiplier = (this.Multiplier - amount).Max(this.m_Session.Multiplier);
        }

        protected void PlayTextFeedback(MinigameSuccess success)
        {
            if (this.m_TextEffects != null)
                this.m_TextEffects.PlayFx(this.m_Session.Type, success);
        }
        #endregion
    }
}
