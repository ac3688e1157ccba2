using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// The native connection object: the PLC's host (ANSI), its port, the receive timeout in seconds (MXNET
/// sets it before each call), then the open Socket held through a GCHandle, zero when closed.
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
