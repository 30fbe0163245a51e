using LanbeTia.Unity.Json;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Makes the scene camera follow a <see cref="SplinePath"/>.
    /// </summary>
    public class PathScroller : MonoBehaviour
    {
        // ------------------------------------------------------------
        // fields
        // ------------------------------------------------------------

        /// <summary>
        /// If dragging something this slowly then it should just stop.
        /// </summary>
        private const float Threshold = 0.01f;

        /// <summary>
        /// Controls how quickly the scrolling decelerates.
        /// </summary>
        private const float Friction = 0.1f;

        /// <summary>
        /// Scroll around the entire path, or stop at the ends?
        /// </summary>
        [SerializeField]
        private bool m_WrapAround;

        /// <summary>
        /// Name of the path in the environment to scroll along.
        /// </summary>
        [SerializeField]
        private string m_PathName = string.Empty;

        /// <summary>
        /// Controls how fast this scrolls when dragging.
        /// </summary>
        [SerializeField]
        private float m_ScrollSpeed = 10;

        /// <summary>
        /// Controls how long it takes to scroll to a target.
        /// </summary>
        [SerializeField]
        private float m_LerpSpeed = 5;

        /// <summary>
        /// An event that calls every time the current amount scrolled is changed.
        /// </summary>
        public event System.Action<float> Scrolled = (arg) => { };

        /// <summary>
        /// Is this controlled by the player's screen interactions?
        /// </summary>
        private bool m_ScrollingEnabled;

        /// <summary>
        /// The current velocity of the dragging.
        /// </summary>
        private float m_Velocity;

        /// <summary>
        /// The length of the path.
        /// </summary>
        private float m_Duration;

        /// <summary>
        /// The object to move around the scroller path.
        /// </summary>
        private ILateUpdate m_Target;

        // ------------------------------------------------------------
        // properties
        // ------------------------------------------------------------

        /// <summary>
        /// Gets the amount scrolled along the path.
        /// </summary>
        public float CurrentScroll { get; private set; }

        /// <summary>
        /// Exposes the path directly for draw gizmo.
        /// </summary>
        public ScrollerPath Path { get; private set; }

        // ------------------------------------------------------------
        // methods
        // ------------------------------------------------------------

        /// <summary>
        /// Setup.
        /// </summary>
        private void Awake()
        {
            // Path and camera are resolved once here, so the path must exist in the environment
            // before this runs; a later change of path name has no effect.
            var spline = SceneController.Instance.Environment
                .GetPath(m_PathName);
            // The cast yields null if the named path is not a ScrollerPath, and the next lines
            // then throw.
            Path = spline as ScrollerPath;
            m_Target = CameraMan.Instance.SceneCam;
            m_Duration = Path.GetDuration();

            // make our buttons scroll this path
            var button = GetComponent<RectButton>();
            // A tap and a drag start both zero the velocity, so touching the screen halts any
            // momentum.
            button.OnTap.Begin.AddListener(OnDragBegin);
            button.OnDrag.Begin.AddListener(OnDragBegin);
            button.OnDrag.Hold.AddListener(OnDragHold);
        }

        /// <summary>
        /// Moves the target along the path a bit every frame.
        /// </summary>
        private void Update()
        {
            // Nothing moves until Initialise or ToggleScrolling(true) has been called.
            if (!m_ScrollingEnabled)
            {
                return;
            }

            // Returning here keeps a resting scroller from firing Scrolled every frame.
            if (m_Velocity == 0)
            {
                return;
            }

            // Below the threshold the velocity snaps to zero; this frame still applies, and the
            // next frame returns early.
            if (Mathf.Abs(m_Velocity) < Threshold)
            {
                m_Velocity = 0;
            }

            // Friction is per frame, not per second, so the slowdown depends on frame rate: at a
            // velocity of 10 the frames give 9, 8.1, 7.29 and so on.
            m_Velocity -= m_Velocity * Friction;
            CurrentScroll += m_Velocity * Time.deltaTime;

            // Only a single wrap is applied here; Scroll then normalises the value fully with a
            // modulo.
            if (m_WrapAround)
            {
                if (CurrentScroll > m_Duration)
                {
                    CurrentScroll -= m_Duration;
                }

                if (CurrentScroll < 0)
                {
                    CurrentScroll += m_Duration;
                }
            }
            else
            {
                // On a path that does not wrap, the value is clamped so it stops at either end;
                // the velocity is kept, so it goes on pushing against the end until it decays.
                CurrentScroll = CurrentScroll.Clamp(0, m_Duration);
            }

            Scroll(CurrentScroll);
        }

        /// <summary>
        /// Call this.
        /// </summary>
        /// <param name="start">Count along the path.</param>
        public void Initialise(float start)
        {
            // This enables scrolling and places the camera at once, without any tween.
            m_ScrollingEnabled = true;
            Scroll(start);
        }

        /// <summary>
        /// Turn scrolling on or off.
        /// </summary>
        /// <param name="state">Is enabled or not.</param>
        public void ToggleScrolling(bool state)
        {
            m_ScrollingEnabled = state;
            // The momentum is cleared so a re-enabled scroller does not jump with an old velocity.
            m_Velocity = 0;
        }

        /// <summary>
        /// Move this scroller there smoothly.
        /// </summary>
        /// <param name="target">Count along the path.</param>
        /// <param name="callback">A thing to call when the tween finishes.</param>
        public void ScrollTo(float target, System.Action callback)
        {
            // The drag momentum is cleared so it does not fight the tween, although Update may
            // still run while the tween plays.
            m_Velocity = 0;
            // This may rewrite the target past an end of the path so the tween takes the shorter
            // way round; Scroll wraps it back into range.
            var delta = GetDelta(ref target);

            if (delta != 0)
            {
                // The tween time grows with distance: a delta of 20 at a lerp speed of 5 takes 4
                // seconds.
                float time = delta / m_LerpSpeed;
                var tween = this.Create<ValueTween>(time, EaseType.QuadIn, callback);
                tween.Initialise(CurrentScroll, target, Scroll);
            }
            else
            {
                // With no distance to cover, the callback runs straight away and no tween is made.
                callback.AttemptInvoke();
            }
        }

        /// <summary>
        /// Gets the distance between this <see cref="CurrentScroll"/> and <paramref name="target"/>.
        /// </summary>
        /// <returns>The distance between them.</returns>
        /// <param name="target">They other.</param>
        public float GetDelta(float target)
        {
            // This is a copy-in wrapper, so the caller's target is never changed.
            return GetDelta(ref target);
        }

        /// <summary>
        /// Moves this scroller along the path.
        /// </summary>
        /// <param name="t">Position.</param>
        private void Scroll(float t)
        {
            // make current position relative to path length
            var length = m_Duration;
            if (m_WrapAround)
            {
                // A double modulo keeps negative values in range: with a length of 10, t = -3
                // gives ((-3 % 10) + 10) % 10 = 7.
                CurrentScroll = ((t % length) + length) % length;
            }
            else
            {
                // Without wrapping, values outside 0 to the length are clamped to the nearest end.
                CurrentScroll = t.Clamp(0, length);
            }

            // move target
            if (m_Target != null)
            {
                // The value is sampled after normalising, so the path only ever sees positions
                // inside its length.
                var sample = Path.Sample(CurrentScroll);
                m_Target.SetPosition(sample.Position);
                m_Target.SetLookAt(sample.LookAt);
            }

            // call event
            Scrolled(CurrentScroll);
        }

        /// <summary>
        /// Gets the delta for the path.
        /// </summary>
        /// <returns>Delta.</returns>
        /// <param name="target">Target.</param>
        private float GetDelta(ref float target)
        {
            // This is the straight distance; it is only recalculated when the path wraps and that
            // way is longer than half the loop.
            var delta = Mathf.Abs(target - CurrentScroll);

            // take shortest route around path
            if (m_WrapAround)
            {
                var duration = Path.GetDuration();
                if (delta > duration * 0.5f)
                {
                   // Shifting the target by a full length makes the tween cross the seam; for
                   // example current 9, target 1, length 10 gives target 11 and delta 2.
                   if (target < CurrentScroll)
                    {
                        target += duration;
                    }
                    else
                    {
                        delta -= duration * 0.5f;
                        target -= duration;
                    }

                    // The delta is recalculated from the shifted target, so the earlier
                    // subtraction on the other branch does not matter.
                    delta = Mathf.Abs(target - CurrentScroll);
                }
            }

            return delta;
        }

        /// <summary>
        /// Stops the momentum when you click/tap.
        /// </summary>
        /// <param name="eventData">Interaction.</param>
        private void OnDragBegin(Interaction eventData)
        {
            m_Velocity = 0;
        }

        /// <summary>
        /// Responds to dragging across the screen.
        /// </summary>
        /// <param name="eventData">Interaction.</param>
        private void OnDragHold(Interaction eventData)
        {
            // must listen to both since scrolling can be enabled afterwards
            if (m_ScrollingEnabled)
            {
                // The drag is inverted so the scene follows the finger; a larger scroll speed
                // gives slower scrolling, for example 50 px / -10 = -5 units per second.
                m_Velocity = eventData.DeltaPos.x / -m_ScrollSpeed;
            }
        }
    }
}
