using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace msclr.interop
{
	/// <summary>
	/// Holds one native narrow string and frees it through Module1.free when disposed, whether by
	/// Dispose or by the non-disposing path.
	/// </summary>
	internal class context_node_char_ptr : context_node_base, IDisposable
	{
		private unsafe sbyte* _ptr = null;

		private unsafe void ReleaseNative()
		{
			SimpleGXCREFNET_x86.Module1.free(_ptr);
			// Keeps this object alive until the native release returns, so a finalizer cannot run
			// while _ptr is in use.
			GC.KeepAlive(this);
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				DestroyManaged();
			}
			else
			{
				ReleaseNative();
			}
		}

		private void DestroyManaged()
		{
			ReleaseNative();
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			// The native pointer is already released, so skip finalization to avoid a second free.
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}
	}
}
