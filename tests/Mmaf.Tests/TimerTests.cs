using System;
using LanbeTia.Unity;
using LanbeTia.Unity.Json;
using LanbeTia.Unity.Mmaf;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Mmaf.Tests
{
    public class TimerTests : TestWorld
    {
        /// <summary>A tournament as the server sends it, of that state, started a minute ago and lasting that long.</summary>
        private static JsonObject Sent(string state, int minutes)
        {
            return ("{\"trnState\":\"ts" + state + "\",\"trnTimer\":\"" + DateTime.UtcNow.AddMinutes(-1).ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'") + "\",\"trnDuration\":" + minutes + ",\"trnRewards\":{}}").ParseJson();
        }

        [Fact]
        public void TournamentTimerCountsDownThroughTheFrameLoopThenShowsTheTournamentsNewState()
        {
            var tournament = Sent("Running", 2).To<LanbeTia.Unity.Mmaf.Tournament>();
            var timer = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Tiles/TournamentTile")).transform.FindComponent<TournamentTimer>("Button/Timer");
            Text title = timer.transform.FindComponent<Text>("TxtTitle"), time = timer.transform.FindComponent<Text>("TxtTime");
            timer.Initialise(tournament);
            Engine.Step();
            Assert.Matches("^00:0[01]:[0-9]{2}$", time.text);

            // The state read meanwhile shows once the minute left has run out on the frame loop.
            tournament.Deserialise(Sent("Finished", 1));
            Engine.RunFrames(50, 0.5f);
            Assert.Equal(Localiser.Instance.Localise("rankings-tournament-timer-title-running"), title.text);
            Engine.RunFrames(80, 0.5f);
            Assert.Equal(Localiser.Instance.Localise("rankings-tournament-timer-title-finished"), title.text);
            Assert.False(time.gameObject.activeSelf);
        }
    }
}
