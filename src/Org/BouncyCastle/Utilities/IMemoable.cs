/*
 * Lets an object's state be copied out and later restored from such a copy through Reset.
 */
namespace Org.BouncyCastle.Utilities
{
    public interface IMemoable
    {
        IMemoable Copy();

        void Reset(IMemoable other);
    }
}
