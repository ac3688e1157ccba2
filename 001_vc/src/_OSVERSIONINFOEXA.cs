/*
 * Declares a sequentially laid-out 156-byte value type whose only field is one int.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 156)]
[UnsafeValueType]
[NativeCppClass]
internal struct _OSVERSIONINFOEXA
{
    private int alignmentMember;
}
