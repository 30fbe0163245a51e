/*
 * Describes curve endomorphisms that expose a point map and, in the GLV case, split a scalar.
 */
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Math.EC;

namespace Org.BouncyCastle.Math.EC.Endo
{
    public interface ECEndomorphism
    {
        ECPointMap PointMap { get; }

        bool HasEfficientPointMap { get; }
    }

    public interface GlvEndomorphism : ECEndomorphism
    {
        /// <summary>
        /// Splits k into smaller scalars so one full-size multiplication can become shorter ones
        /// combined through the point map.
        /// </summary>
        BigInteger[] DecomposeScalar(BigInteger k);
    }
}
