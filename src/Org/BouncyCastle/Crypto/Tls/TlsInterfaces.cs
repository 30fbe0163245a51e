/*
 * Declares a resumable TLS session handle and credentials that can sign a certificate hash.
 */
namespace Org.BouncyCastle.Crypto.Tls
{
    public interface TlsSession
    {
        SessionParameters ExportSessionParameters();

        byte[] SessionID { get; }

        void Invalidate();

        bool IsResumable { get; }
    }

    public interface TlsSignerCredentials : TlsCredentials
    {
        /// <summary>
        /// The argument is an already computed hash, not the raw message.
        /// </summary>
        byte[] GenerateCertificateSignature(byte[] hash);

        SignatureAndHashAlgorithm SignatureAndHashAlgorithm { get; }
    }
}
