/*
 * Copies a managed string into native UTF-16 memory through Marshal.StringToHGlobalUni and writes
 * that block's address through the caller's pointer. Either disposal path frees the block with
 * Marshal.FreeHGlobal.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace msclr.interop
{
	internal class context_node_wchar_ptr : context_node_base, IDisposable
	{
		private IntPtr _ip;

		public unsafe context_node_wchar_ptr(char** _to_object, string _from_object)
		{
			// A null string gives IntPtr.Zero, which the check in ReleaseNative then skips.
			_ip = Marshal.StringToHGlobalUni(_from_object);
			*_to_object = (char*)_ip.ToPointer();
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

		private void ReleaseNative()
		{
			if (_ip != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(_ip);
			}
			GC.KeepAlive(this);
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}
	}
}
