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
        public bool IsDaily { get { return m_Session != null && m_Session == DailyLeaderboardHud.Session; } }
        #endregion

        #region Unity
        protected virtual void Awake()
        {
            m_TextEffects = GetComponentInChildren<MinigameTextEffects>(true);
        }

        protected virtual void Update()
        {
            if (m_Hud != null)
                m_Hud.GameTimer.Update(Time.deltaTime);
        }
        #endregion

        #region Methods
        public virtual void Initialise(MinigameHud hud, MinigameSession session)
        {
            m_Hud = hud;
            m_Session = session;
            m_PlayerController = CanvasSingleton<MinigameManager>.Instance.PlayerController;
            Score = 0;
            Multiplier = session.Multiplier;
            AssignParameters();

            hud.GameTimer.ClearEvents();
            hud.GameTimer.Initialise(session.SessionTime);
            hud.GameTimer.Complete += EndMinigame;
            this.WaitFor(session.InitialDelay, StartMinigame);
        }

        public virtual void StartMinigame()
        {
            Pressable = true;
            m_Hud.GameTimer.Toggle(true);
        }

        public virtual void EndMinigame()
        {
            Pressable = false;
            m_Hud.GameTimer.Toggle(false);
            Singleton<TrainingInfo>.Instance.Score = Score;
        }

        public virtual void OnBtnInput(Interaction eventData)
        {
        }

        protected virtual void AssignParameters()
        {
        }

        protected virtual void CompletePattern()
        {
            m_CurrentPattern++;
        }

        protected void IncreaseScore()
        {
            IncreaseScore(m_Session.ScoreIncrement);
        }

        protected void IncreaseScore(int amount, bool multiply = true)
        {
            Score += multiply ? amount * Multiplier : amount;
        }

        protected void IncreaseMultiplier()
        {
            Multiplier = (Multiplier + 1).Min(m_Session.MaxMultiplier);
        }

        protected void DecreaseMultiplier(int amount)
        {
            Multiplier = (Multiplier - amount).Max(m_Session.Multiplier);
        }

        protected void PlayTextFeedback(MinigameSuccess success)
        {
            if (m_TextEffects != null)
                m_TextEffects.PlayFx(m_Session.Type, success);
        }
        #endregion
    }
}
