using LanbeTia.Unity.Mmaf;
using UnityEngine;
using Xunit;

namespace Mmaf.Tests
{
    /// <summary>A component that runs a timer from the frame loop, as the game's screens do.</summary>
    public class TimerHost : MonoBehaviour
    {
        public Timer Timer;

        private void Update()
        {
            this.Timer.Update(Time.deltaTime);
        }
    }

    public class TimerTests : TestWorld
    {
        [Fact]
        public void TimerCountsDownThroughTheFrameLoopToItsCompletion()
        {
            int completed = 0;
            var host = new GameObject("Host").AddComponent<TimerHost>();
            host.Timer = new Timer(75.5f, () => completed++);

            Engine.RunFrames(10, 0.5f);
            Assert.Equal(0, completed);
            Assert.Equal(75.5f, host.Timer.GetTimeLeft());

            host.Timer.Toggle(true);
            Engine.RunFrames(1, 0.5f);
            Assert.Equal("01:15", host.Timer.GetMinuteSecondString());
            string shown = host.Timer.GetMinuteSecondString();
            Assert.Same(shown, host.Timer.GetMinuteSecondString(shown));

            host.Timer.Pause();
            Engine.RunFrames(10, 0.5f);
            Assert.Equal(75f, host.Timer.GetTimeLeft());
            host.Timer.Resume();

            while (completed == 0 && Time.time < 200f)
            {
                Engine.Step(0.5f);
            }
            Assert.Equal(1, completed);
            Assert.Equal(0f, host.Timer.GetTimeLeft());
            Assert.Equal("00:00:00", host.Timer.GetHourMinuteSecondString());
            // Once done it goes on firing on every update until it is reset.
            Engine.RunFrames(2);
            Assert.Equal(3, completed);
        }
    }
}
