/*
 * Contract for algorithms that compute the scalar multiple k·p of a curve point.
 */
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Math.EC;

namespace Org.BouncyCastle.Math.EC.Multiplier
{
    public interface ECMultiplier
    {
        ECPoint Multiply(ECPoint p, BigInteger k);
    }
}
