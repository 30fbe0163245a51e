/*
 * Maps one elliptic-curve point to another, as an endomorphism's point map does.
 */
namespace Org.BouncyCastle.Math.EC
{
    public interface ECPointMap
    {
        ECPoint Map(ECPoint p);
    }
}
