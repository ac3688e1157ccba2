/*
 * Declares a sequentially laid-out 284-byte value type whose only field is one int.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 284)]
[UnsafeValueType]
[NativeCppClass]
internal struct _OSVERSIONINFOEXW
{
    private int alignmentMember;
}
