/*
 * Numbered tags 1 to 9 naming JSON node kinds, from arrays to null.
 */
using System;

namespace SimpleJSON
{
    public enum JSONBinaryTag
    {
        Array = 1,
        Class = 2,
        Value = 3,
        IntValue = 4,
        DoubleValue = 5,
        BoolValue = 6,
        FloatValue = 7,

        LongValue = 8,
        Null = 9
    }
}
