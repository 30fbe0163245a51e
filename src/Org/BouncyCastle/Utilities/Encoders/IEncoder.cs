/*
 * Contract for byte encoders that encode or decode a slice of bytes, or decode a string, writing
 * the result to a stream and returning an int.
 */
using System.IO;

namespace Org.BouncyCastle.Utilities.Encoders
{
    public interface IEncoder
    {
        int Encode(byte[] data, int off, int length, Stream outStream);

        int Decode(byte[] data, int off, int length, Stream outStream);

        int DecodeString(string data, Stream outStream);
    }
}
