/*
 * Adds shorthand overloads for creating and stopping tweens on a GameObject or a Component. Each
 * Create overload fills in what is omitted, EaseType.Linear for the ease and null for the
 * callback, and ends in Tween.Create; the Component overloads forward through the component's
 * GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using LanbeTia.Unity;
using System;

namespace LanbeTia.Unity.Mmaf
{
    public static class TweenExtensions
    {
        const EaseType DefaultEase = default(EaseType);

        public static T Create<T>(this GameObject go, float duration, EaseType ease, System.Action callback) where T : Tween
        {
            return Tween.Create<T>(go, duration, ease, callback);
        }

        public static T Create<T>(this GameObject go, float duration, System.Action callback) where T : Tween
        {
            return go.Create<T>(duration, EaseType.Linear, callback);
        }

        public static T Create<T>(this GameObject go, float duration, EaseType ease) where T : Tween
        {
            return go.Create<T>(duration, ease, null);
        }

        public static T Create<T>(this GameObject go, float duration) where T : Tween
        {
            return go.Create<T>(duration, EaseType.Linear, null);
        }

        public static void StopTweens<T>(this GameObject go) where T : Tween
        {
            // Stops every component of type T on this GameObject only, not on its children.
            go.GetComponents<T>().ToList().ForEach(t => t.Stop());
        }

        /// <summary>
        /// Passing Tween as T matches every tween subclass on the object, such as FadeTween and
        /// ScaleTween.
        /// </summary>
        public static void StopAllTweens(this GameObject go) { go.StopTweens<Tween>(); }

        /// <summary>
        /// The Component overloads act on the component's GameObject exactly as the GameObject
        /// overloads do.
        /// </summary>
        public static T Create<T>(this Component component, float duration, EaseType ease, System.Action callback) where T : Tween
        {
            return component.gameObject.Create<T>(duration, ease, callback);
        }

        public static T Create<T>(this Component component, float duration, System.Action callback) where T : Tween
        {
            return component.Create<T>(duration, EaseType.Linear, callback);
        }

        public static T Create<T>(this Component component, float duration, EaseType ease) where T : Tween
        {
            return component.Create<T>(duration, ease, null);
        }

        public static T Create<T>(this Component component, float duration) where T : Tween
        {
            return component.Create<T>(duration, EaseType.Linear, null);
        }

        public static void StopTweens<T>(this Component component) where T : Tween
        {
            component.gameObject.StopTweens<T>();
        }

        public static void StopAllTweens(this Component component) { component.gameObject.StopAllTweens(); }
    }
}
