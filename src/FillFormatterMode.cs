/*
 * Flags selecting formatter fill behaviour; FieldValues is the single non-zero bit.
 */
using System;

namespace Vision.DataAccess
{
    [Flags]
    public enum FillFormatterMode
    {
        Default = 0,
        FieldValues = 1
    }

}
