/*
 * Explicit-layout overlay in which both uints share the eight bytes of the double, exposing its
 * raw bits without any numeric conversion; on little-endian hosts, i0 is the low word.
 */
using System;
using System.Runtime.InteropServices;

namespace CylaTec.Random
{
    [StructLayout(LayoutKind.Explicit)]
    struct converter
    {
        [FieldOffset(0)] internal uint i0;
        [FieldOffset(4)] internal uint i1;
        [FieldOffset(0)] internal double d;
    }
}
