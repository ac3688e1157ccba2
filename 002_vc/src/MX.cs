using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// The native connection object: the PLC's host (ANSI) at 0, its port at 64, the receive timeout in
/// seconds at 66 (MXNET writes it there), then the open Socket held through a GCHandle, zero when closed.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
[NativeCppClass]
internal unsafe struct MX
{
	public fixed sbyte host[64];

	public ushort port;

	public ushort timeout;

	public IntPtr sock;
}
