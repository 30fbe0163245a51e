/*
 * Static tween recipes for one fighter exchange, each taking the two objects, which side acts and
 * a duration. Horizontal values flip sign with the side. The opponent is left unmoved when
 * ExchangeManager.IsAvatar reports it as an avatar.
 */
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    public class ExchangeAnimations
    {
        private const float k_DefaultMoveValue = 200f;

        public static void Basic(GameObject offence, GameObject target, bool leftAttacking, float collisionTime)
        {
            // Left attacking gives 200 and right attacking gives -200; the offence is given the
            // negated value and the target the plain value.
            float direction = k_DefaultMoveValue * (leftAttacking ? 1 : -1);
            offence.Create<MoveTween>(collisionTime, EaseType.QuadIn).Initialise(-direction);

            if (!ExchangeManager.IsAvatar(target))
            {
                target.Create<MoveTween>(collisionTime, EaseType.QuadIn).Initialise(direction);
            }
        }

        public static void Winner(GameObject winner, GameObject loser, bool leftWon, float time)
        {
            float endPoint = 380f * (leftWon ? 1 : -1);

            // The scale pulses to 1.1 over half the time, and the completion callback scales it
            // back to 1 over the other half.
            winner.Create<ScaleTween>(time / 2.0f, EaseType.QuadIn, () =>
            {
                winner.Create<ScaleTween>(time / 2.0f, EaseType.QuadInOut).Initialise(1f);
            }).Initialise(1.1f);

            if (!ExchangeManager.IsAvatar(loser))
            {
                loser.Create<MoveTween>(time, EaseType.QuadOut).Initialise(endPoint);
            }
        }
        
        public static void Evade(GameObject offence, GameObject target, bool leftAttacking, float collisionTime)
        {
            float direction = k_DefaultMoveValue * (leftAttacking ? 1 : -1);

            // Both objects close in over the first half. After a wait of that half, the target
            // tweens to ±380 over the second half, so the evade fills collisionTime.
            float escapePoint = 380f * (leftAttacking ? 1 : -1);

            offence.Create<MoveTween>(collisionTime / 2.0f, EaseType.QuadIn).Initialise(-direction);

            if (!ExchangeManager.IsAvatar(target))
            {
                target.Create<MoveTween>(collisionTime / 2.0f, EaseType.QuadIn).Initialise(direction);

                Game.Instance.WaitFor(collisionTime / 2.0f, () =>
                {
                    target.Create<MoveTween>(collisionTime / 2.0f, EaseType.QuadIn).Initialise(escapePoint);
                });
            }
        }
    }
}
