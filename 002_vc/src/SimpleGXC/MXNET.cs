/*
 * Public managed front end over Module1 for one PLC connection held in a native MX record. The
 * constructor copies the host to ANSI and gets the record from CreateMX. SockOpen must succeed
 * before any read or write, or their requests end in SendErr. Each data call copies TimeoutSec
 * into the record, marshals names and values into native memory, and calls the Module1 function of
 * the same name. It then copies any answer into dat, frees what it allocated and returns the code
 * as a ushort. Dispose closes the socket and frees the record.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using CrtImplementationDetails;
using msclr.interop;
using SimpleGXCREFNET_x86;
using std;
using vc.cppcli.attributes.c;
using vc.cppcli.attributes.d;
using vc.cppcli.attributes.e;
using vc.cppcli.attributes.f;
using vc.cppcli.attributes.g;
using vc.cppcli.attributes.h;
using vc.cppcli.attributes.i;
using vc.cppcli.attributes.j;
using vc.cppcli.modopts.c;
using vc.cppcli.modopts.d;
using vc.cppcli.modopts.e;
using vc.cppcli.modopts.f;
using vc.cppcli.modopts.g;
using vc.cppcli.modopts.h;
using vc.cppcli.modopts.i;
using vc.cppcli.modopts.j;

namespace SimpleGXC
{
	public class MXNET : IDisposable
	{
		/// <summary>
		/// Native record from CreateMX; ReleaseNative hands it to DestroyMX.
		/// </summary>
		private unsafe MX* ins;

		/// <summary>
		/// Read at the start of each data call, not at open. Exchange sends it times 4 as the
		/// request's timer and waits TimeoutSec times 1000 ms, so 5 gives 20 and 5000 ms. A value
		/// of 0 leaves the socket with no receive timeout.
		/// </summary>
		public ushort TimeoutSec;

		public unsafe MXNET(string IP, ushort Port)
		{
			IntPtr ipPtr = Marshal.StringToHGlobalAnsi(IP);
			sbyte* ipName = (sbyte*)(void*)ipPtr;
			ins = Module1.CreateMX(ipName, Port);
			// CreateMX has already copied up to 63 characters into the record, so the ANSI copy
			// can be freed here.
			Marshal.FreeHGlobal(ipPtr);
			GC.KeepAlive(this);
		}

		private void DestroyManaged()
		{
			ReleaseNative();
		}

		private unsafe void ReleaseNative()
		{
			if (ins != null)
			{
				// Flags 3 has bit 0 set, so DestroyMX both closes the socket and frees the record.
				Module1.DestroyMX(ins, 3u);
			}
			GC.Collect();
			GC.KeepAlive(this);
		}

		public void Free()
		{
			GC.Collect();
			GC.KeepAlive(this);
		}

		public unsafe ushort SockOpen()
		{
			// Returns NothingErr, 1, when connected and OpenErr when the connection fails.
			ushort result = (ushort)Module1.SockOpen(ins);
			GC.KeepAlive(this);
			return result;
		}

		public unsafe ushort SockClose()
		{
			ushort result = (ushort)Module1.SockClose(ins);
			GC.KeepAlive(this);
			return result;
		}

		public unsafe ushort ReadDeviceBlock(string dev, uint figs, ref ushort[] dat)
		{
			int i = 0;
			ins->timeout = TimeoutSec;
			ushort* buffer = (ushort*)Module1.malloc(figs * 2u);
			IntPtr devPtr = Marshal.StringToHGlobalAnsi(dev);
			sbyte* devName = (sbyte*)(void*)devPtr;
			int result = Module1.ReadDeviceBlock(ins, devName, (ushort)figs, buffer);
			i = 0;
			// dat must have at least figs elements or the copy throws IndexOutOfRangeException.
			while ((uint)i < figs)
			{
				dat[i] = buffer[i];
				i++;
			}
			Module1.free(buffer);
			Marshal.FreeHGlobal(devPtr);
			GC.KeepAlive(this);
			return (ushort)result;
		}

		public unsafe ushort ReadDeviceRandom(string[] dev, uint figs, ref ushort[] dat)
		{
			int i = 0;
			int j = 0;
			ins->timeout = TimeoutSec;
			// One ANSI copy per name, pointed to from a native array; each copy is freed after the
			// call, then the array.
			sbyte** names = (sbyte**)Module1.malloc(figs * (uint)sizeof(sbyte*));
			i = 0;
			while ((uint)i < figs)
			{
				names[i] = (sbyte*)(void*)Marshal.StringToHGlobalAnsi(dev[i]);
				i++;
			}
			ushort* buffer = (ushort*)Module1.malloc(figs * 2u);
			int result = Module1.ReadDeviceRandom(ins, names, (ushort)figs, buffer);
			i = 0;
			while ((uint)i < figs)
			{
				dat[i] = buffer[i];
				i++;
			}
			Module1.free(buffer);
			j = 0;
			while ((uint)j < figs)
			{
				Marshal.FreeHGlobal((IntPtr)names[j]);
				j++;
			}
			Module1.free(names);
			GC.KeepAlive(this);
			return (ushort)result;
		}

		/// <summary>
		/// Same read with all names in one string separated by newlines, such as "D200\nW2F\nR7"
		/// for figs 3.
		/// </summary>
		public unsafe ushort ReadDeviceRandom(string dev, uint figs, ref ushort[] dat)
		{
			int i = 0;
			ins->timeout = TimeoutSec;
			ushort* buffer = (ushort*)Module1.malloc(figs * 2u);
			IntPtr devPtr = Marshal.StringToHGlobalAnsi(dev);
			sbyte* devName = (sbyte*)(void*)devPtr;
			int result = Module1.ReadDeviceRandom(ins, devName, (ushort)figs, buffer);
			i = 0;
			while ((uint)i < figs)
			{
				dat[i] = buffer[i];
				i++;
			}
			Module1.free(buffer);
			Marshal.FreeHGlobal(devPtr);
			GC.KeepAlive(this);
			return (ushort)result;
		}

		/// <summary>
		/// IOAdd and figs count words, and Module1 sends them as bytes, so IOAdd 0x10 with figs 3
		/// writes bytes 0x20 to 0x25 of module IONo.
		/// </summary>
		public unsafe ushort WriteBuffer(uint IONo, uint IOAdd, uint figs, ushort[] dat)
		{
			int i = 0;
			int result = 0;
			ins->timeout = TimeoutSec;
			ushort* buffer = (ushort*)Module1.malloc(figs * 2u);
			i = 0;
			while ((uint)i < figs)
			{
				buffer[i] = dat[i];
				i++;
			}
			result = Module1.WriteBuffer(ins, (ushort)IONo, (ushort)IOAdd, (ushort)figs, buffer);
			Module1.free(buffer);
			GC.KeepAlive(this);
			return (ushort)result;
		}

		public unsafe ushort ReadBuffer(uint IONo, uint IOAdd, uint figs, ref ushort[] dat)
		{
			int i = 0;
			ins->timeout = TimeoutSec;
			ushort* buffer = (ushort*)Module1.malloc(figs * 2u);
			int result = Module1.ReadBuffer(ins, (ushort)IONo, (ushort)IOAdd, (ushort)figs, buffer);
			i = 0;
			while ((uint)i < figs)
			{
				dat[i] = buffer[i];
				i++;
			}
			Module1.free(buffer);
			GC.KeepAlive(this);
			return (ushort)result;
		}

		public unsafe ushort WriteDeviceBlock(string dev, uint figs, ushort[] dat)
		{
			int i = 0;
			ins->timeout = TimeoutSec;
			ushort* buffer = (ushort*)Module1.malloc(figs * 2u);
			i = 0;
			while ((uint)i < figs)
			{
				buffer[i] = dat[i];
				i++;
			}
			IntPtr devPtr = Marshal.StringToHGlobalAnsi(dev);
			sbyte* devName = (sbyte*)(void*)devPtr;
			int result = Module1.WriteDeviceBlock(ins, devName, (ushort)figs, buffer);
			Module1.free(buffer);
			Marshal.FreeHGlobal(devPtr);
			GC.KeepAlive(this);
			return (ushort)result;
		}

		public unsafe ushort WriteDeviceRandom(string[] dev, uint figs, ushort[] dat)
		{
			int i = 0;
			int j = 0;
			ins->timeout = TimeoutSec;
			sbyte** names = (sbyte**)Module1.malloc(figs * (uint)sizeof(sbyte*));
			i = 0;
			while ((uint)i < figs)
			{
				names[i] = (sbyte*)(void*)Marshal.StringToHGlobalAnsi(dev[i]);
				i++;
			}
			ushort* buffer = (ushort*)Module1.malloc(figs * 2u);
			i = 0;
			while ((uint)i < figs)
			{
				buffer[i] = dat[i];
				i++;
			}
			int result = Module1.WriteDeviceRandom(ins, names, (ushort)figs, buffer);
			j = 0;
			while ((uint)j < figs)
			{
				Marshal.FreeHGlobal((IntPtr)names[j]);
				j++;
			}
			Module1.free(names);
			Module1.free(buffer);
			GC.KeepAlive(this);
			return (ushort)result;
		}

		public unsafe ushort WriteDeviceRandom(string dev, uint figs, ushort[] dat)
		{
			int i = 0;
			ins->timeout = TimeoutSec;
			IntPtr devPtr = Marshal.StringToHGlobalAnsi(dev);
			sbyte* devName = (sbyte*)(void*)devPtr;
			ushort* buffer = (ushort*)Module1.malloc(figs * 2u);
			i = 0;
			while ((uint)i < figs)
			{
				buffer[i] = dat[i];
				i++;
			}
			int result = Module1.WriteDeviceRandom(ins, devName, (ushort)figs, buffer);
			Marshal.FreeHGlobal(devPtr);
			Module1.free(buffer);
			GC.KeepAlive(this);
			return (ushort)result;
		}

		/// <summary>
		/// Writes one point; for a bit device any nonzero dat turns it ON.
		/// </summary>
		public unsafe ushort SetDevice(string dev, ushort dat)
		{
			ins->timeout = TimeoutSec;
			IntPtr devPtr = Marshal.StringToHGlobalAnsi(dev);
			sbyte* devName = (sbyte*)(void*)devPtr;
			int result = Module1.SetDevice(ins, devName, dat);
			Marshal.FreeHGlobal(devPtr);
			GC.KeepAlive(this);
			return (ushort)result;
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Both branches end in ReleaseNative, which closes and frees the record and forces a
			// garbage collection.
			if (disposing)
			{
				DestroyManaged();
			}
			else
			{
				ReleaseNative();
			}
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}
	}
}
