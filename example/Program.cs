using System;
using System.Threading;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Example
{
    /// <summary>
    /// Plays the engine's part and no more: loads the first scene, which builds its root from its
    /// plain prefab (LoadingHud, or the root named by the first argument, e.g. AITests), then runs the frame loop
    /// at 30 frames a second until the frame limit (second argument, 600 by default) or until the
    /// game quits. A third argument names a key the player presses once a second (e.g. Space, which
    /// runs the AI bench); arguments tap:&lt;button&gt;, key:&lt;key&gt; and type:&lt;text&gt; are the
    /// player's taps, keys and typing, one after the other (see <see cref="Taps"/>). Each argument
    /// click:&lt;label&gt; clicks that immediate-GUI button once, one a second in order (e.g.
    /// "click:Flip States" on the AI bench). The game's log is printed as it comes.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string root = args.Length > 0 ? args[0] : "LoadingHud";
            int frames = args.Length > 1 ? int.Parse(args[1]) : 600;
            KeyCode? key = args.Length > 2 && !args[2].Contains(':') ? Enum.Parse<KeyCode>(args[2]) : null;
            var taps = new Taps(args);
            var clicks = new System.Collections.Generic.Queue<string>(Array.FindAll(args, a => a.StartsWith("click:")));

            if (Resources.Load<GameObject>(root) == null)
            {
                Console.Error.WriteLine("No plain prefab for the root " + root);
                return 1;
            }
            UnityEngine.SceneManagement.SceneManager.LoadScene(root);

            for (int i = 0; i < frames && !Engine.HasQuit; i++)
            {
                if (key.HasValue)
                {
                    Engine.SetKey(key.Value, i % 30 == 15);
                }
                taps.Update();
                if (clicks.Count > 0 && i % 30 == 0 && i > 0)
                {
                    Engine.ClickGui(clicks.Dequeue().Substring("click:".Length));
                }
                Engine.Step(Engine.DefaultFrameSeconds);
                Thread.Sleep(5);
            }
            taps.Finish();
            Console.WriteLine("Ran " + Time.frameCount + " frames (" + Time.time.ToString("0.0") + " s); scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Engine.Quit();
            return 0;
        }
    }
}
