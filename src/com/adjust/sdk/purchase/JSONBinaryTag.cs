/*
 * Tags JSON node kinds by number from one; zero matches no tag.
 */
namespace com.adjust.sdk.purchase
{
    public enum JSONBinaryTag
    {
        Array       = 1,
        Class       = 2,
        Value       = 3,
        IntValue    = 4,
        DoubleValue = 5,
        BoolValue   = 6,
        FloatValue  = 7
    }
}
