namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// The challenge in hand: its session (the match id) and the last message of the other side.
    /// </summary>
    public class ChallengeSession
    {
        public ChallengeSession(ChallengeMessage message)
        {
            SessionId = message.SessionId;
            Message = message;
        }

        public string SessionId { get; private set; }

        public ChallengeMessage Message { get; set; }
    }
}
