/*
 * Names the ways a number can be compared against another.
 */
using System.Data.SqlTypes;
using GaldeRex;

namespace GaldeRex
{
    public enum NumberComparaison
    {
        BELOW,
        ABOVE,
        EXACT,
        EXACT_AND_BELOW,
        EXACT_AND_ABOVE
    }
}
