/*
 * Base for rankings panels that share one tournament list. SetTournaments must hand over the list
 * before GetTournaments is called, which refills that same list and then calls back.
 */
using System;
using System.Collections.Generic;

namespace LanbeTia.Unity.Mmaf
{
    public class RankingsPanel : HudPanel
    {
        protected List<Tournament> m_Tournaments;

        public void SetTournaments(List<Tournament> tournaments)
        {
            m_Tournaments = tournaments;
        }

        protected void GetTournaments(Action callback)
        {
            MonoSingleton<Kimura>.Instance.GetTournaments(
                (List<Tournament> tournaments) =>
                {
                    // Clearing and refilling keeps the reference shared with the HUD and the other
                    // panels; a list that was never set throws here.
                    m_Tournaments.Clear();
                    m_Tournaments.AddRange(tournaments);
                    callback.AttemptInvoke();
                },
                callback);
        }
    }
}
