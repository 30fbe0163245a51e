/*
 * Produces a PemObject on request, for code that writes PEM text.
 */
namespace Org.BouncyCastle.Utilities.IO.Pem
{
    public interface PemObjectGenerator
    {
        PemObject Generate();
    }
}
