/*
 * Numeric tags from 1 to 7 naming array, class and typed value kinds.
 */
namespace Bones2D
{
    public enum JSONBinaryTag : int
    {
        Array = 1,
        Class = 2,
        Value = 3,
        IntValue = 4,
        DoubleValue = 5,
        BoolValue = 6,
        FloatValue = 7,
    }
}
