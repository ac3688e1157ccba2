/*
 * Managed implementation of the native functions MXNET calls, speaking the MC protocol 3E binary
 * frame over TCP. CreateMX and DestroyMX own the MX record, and SockOpen and SockClose keep the
 * Socket in it through a GCHandle. Each read or write turns device names into 4-byte addresses
 * with Device and builds the request data. It then goes through Exchange, which frames the
 * request, sends it, reads the answer and copies its data into the caller's buffer. Every entry
 * point returns NothingErr, an enumErrorCode value or the PLC's end code.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using SimpleGXC;
using std;

namespace SimpleGXCREFNET_x86
{
	/// <summary>
	/// The native half of MXNET: MC protocol, 3E frame, binary codes, over TCP.
	/// </summary>
	internal static unsafe class Module1
	{
		/// <summary>
		/// Success is 1, not 0; a PLC end code of 0 becomes this value.
		/// </summary>
		private const int NothingErr = (int)enumErrorCode.NothingErr;

		/// <summary>
		/// Keys must cover every member name of isHEX, since Device looks up the letters it finds
		/// there.
		/// </summary>
		private static readonly Dictionary<string, byte> DeviceCodes = new Dictionary<string, byte>
		{
			["X"] = 0x9C, ["Y"] = 0x9D, ["M"] = 0x90, ["L"] = 0x92, ["F"] = 0x93, ["V"] = 0x94,
			["B"] = 0xA0, ["D"] = 0xA8, ["W"] = 0xB4, ["TS"] = 0xC1, ["TC"] = 0xC0, ["TN"] = 0xC2,
			["CS"] = 0xC4, ["CC"] = 0xC3, ["CN"] = 0xC5, ["Z"] = 0xCC, ["R"] = 0xAF, ["ZR"] = 0xB0
		};

		public static void* malloc(uint size)
		{
			return NativeMemory.Alloc(size);
		}

		public static void free(void* ptr)
		{
			NativeMemory.Free(ptr);
		}

		public static void ExceptionPtrDestroy(exception_ptr* ptr)
		{
			*ptr = default(exception_ptr);
		}

		/// <summary>Allocates an MX for the PLC at IP:Port; the connection is made by SockOpen.</summary>
		public static MX* CreateMX(sbyte* IP, ushort Port)
		{
			MX* mx = (MX*)NativeMemory.AllocZeroed((nuint)sizeof(MX));
			// Stops at 63 bytes or at the terminating zero, so byte 63 stays zero from AllocZeroed
			// and a longer host is cut short.
			for (int i = 0; i < 63 && IP[i] != 0; i++)
			{
				mx->host[i] = IP[i];
			}
			mx->port = Port;
			return mx;
		}

		/// <summary>Closes the connection if open, and frees the MX when bit 0 of flags is set.</summary>
		public static void DestroyMX(MX* mx, uint flags)
		{
			SockClose(mx);
			if ((flags & 1) != 0)
			{
				NativeMemory.Free(mx);
			}
		}

		public static int SockOpen(MX* mx)
		{
			// Any earlier socket is closed first; the CloseErr returned when none is open is
			// ignored.
			SockClose(mx);
			Socket sock = new Socket(SocketType.Stream, ProtocolType.Tcp);
			try
			{
				sock.Connect(new string(mx->host), mx->port);
			}
			catch (Exception)
			{
				sock.Dispose();
				return (int)enumErrorCode.OpenErr;
			}
			// The handle keeps the Socket reachable while only this IntPtr refers to it; SockClose
			// frees it.
			mx->sock = GCHandle.ToIntPtr(GCHandle.Alloc(sock));
			return NothingErr;
		}

		public static int SockClose(MX* mx)
		{
			if (mx->sock == IntPtr.Zero)
			{
				return (int)enumErrorCode.CloseErr;
			}
			GCHandle handle = GCHandle.FromIntPtr(mx->sock);
			((Socket)handle.Target).Dispose();
			handle.Free();
			mx->sock = IntPtr.Zero;
			return NothingErr;
		}

		public static int ReadDeviceBlock(MX* mx, sbyte* dev, ushort figs, ushort* dat)
		{
			return Block(mx, new string(dev), figs, dat, write: false);
		}

		public static int WriteDeviceBlock(MX* mx, sbyte* dev, ushort figs, ushort* dat)
		{
			return Block(mx, new string(dev), figs, dat, write: true);
		}

		public static int ReadDeviceRandom(MX* mx, sbyte** devs, ushort figs, ushort* dat)
		{
			return Random(mx, Names(devs, figs), figs, dat, write: false);
		}

		public static int ReadDeviceRandom(MX* mx, sbyte* devList, ushort figs, ushort* dat)
		{
			// Empty pieces, as from a trailing newline, reach Device as empty names and give
			// DevShortErr.
			return Random(mx, new string(devList).Split('\n'), figs, dat, write: false);
		}

		public static int WriteDeviceRandom(MX* mx, sbyte** devs, ushort figs, ushort* dat)
		{
			return Random(mx, Names(devs, figs), figs, dat, write: true);
		}

		public static int WriteDeviceRandom(MX* mx, sbyte* devList, ushort figs, ushort* dat)
		{
			return Random(mx, new string(devList).Split('\n'), figs, dat, write: true);
		}

		/// <summary>Writes one point: a word to a word device, else ON (dat not 0) or OFF in bit units.</summary>
		public static int SetDevice(MX* mx, sbyte* dev, ushort dat)
		{
			BinaryWriter data = Data();
			int result = Device(new string(dev), data, out bool word);
			if (result != NothingErr)
			{
				return result;
			}
			data.Write((ushort)1);
			if (word)
			{
				data.Write(dat);
			}
			else
			{
				// In bit units each point is one nibble, the first point in the high nibble, so
				// 0x10 sets the single point ON.
				data.Write((byte)((dat != 0) ? 0x10 : 0));
			}
			return Exchange(mx, 0x1401, (ushort)(word ? 0 : 1), data, null, 0);
		}

		public static int ReadBuffer(MX* mx, ushort IONo, ushort IOAdd, ushort figs, ushort* dat)
		{
			return Exchange(mx, 0x0613, 0, Buffer(IONo, IOAdd, figs), (byte*)dat, figs * 2);
		}

		public static int WriteBuffer(MX* mx, ushort IONo, ushort IOAdd, ushort figs, ushort* dat)
		{
			BinaryWriter data = Buffer(IONo, IOAdd, figs);
			data.Write(new ReadOnlySpan<byte>(dat, figs * 2));
			return Exchange(mx, 0x1613, 0, data, null, 0);
		}

		private static BinaryWriter Data()
		{
			return new BinaryWriter(new MemoryStream());
		}

		private static BinaryWriter Buffer(ushort IONo, ushort IOAdd, ushort figs)
		{
			BinaryWriter data = Data();
			// Layout: start address in bytes (4), byte count (2), module number (2); IOAdd 0x11
			// with figs 2 gives address 0x22 and count 4.
			data.Write((uint)(IOAdd * 2));
			data.Write((ushort)(figs * 2));
			data.Write(IONo);
			return data;
		}

		private static string[] Names(sbyte** devs, ushort figs)
		{
			string[] names = new string[figs];
			for (int i = 0; i < figs; i++)
			{
				names[i] = new string(devs[i]);
			}
			return names;
		}

		private static int Block(MX* mx, string name, ushort figs, ushort* dat, bool write)
		{
			BinaryWriter data = Data();
			int result = Device(name, data, out _);
			if (result != NothingErr)
			{
				return result;
			}
			// Request data: device (4 bytes), point count (2), then figs words of data on a write;
			// a read expects figs*2 bytes back.
			data.Write(figs);
			if (write)
			{
				data.Write(new ReadOnlySpan<byte>(dat, figs * 2));
				return Exchange(mx, 0x1401, 0, data, null, 0);
			}
			return Exchange(mx, 0x0401, 0, data, (byte*)dat, figs * 2);
		}

		private static int Random(MX* mx, string[] names, ushort figs, ushort* dat, bool write)
		{
			// Fewer names than figs gives DevShortErr before anything is sent; extra names are
			// ignored.
			if (names.Length < figs)
			{
				return (int)enumErrorCode.DevShortErr;
			}
			BinaryWriter data = Data();
			// The word point count goes in one byte, then a zero double-word count; each device
			// follows, with its value when writing.
			data.Write((byte)figs);
			data.Write((byte)0);
			for (int i = 0; i < figs; i++)
			{
				int result = Device(names[i], data, out _);
				if (result != NothingErr)
				{
					return result;
				}
				if (write)
				{
					data.Write(dat[i]);
				}
			}
			if (write)
			{
				return Exchange(mx, 0x1402, 0, data, null, 0);
			}
			return Exchange(mx, 0x0403, 0, data, (byte*)dat, figs * 2);
		}

		/// <summary>
		/// Writes a device name as its 3-byte number and 1-byte device code. The letters are the longest
		/// member name of isHEX that starts the name; the number after them is hexadecimal where isHEX says 1.
		/// </summary>
		private static int Device(string name, BinaryWriter data, out bool word)
		{
			word = false;
			string letters = "";
			// The longest match wins, so ZR9 takes ZR rather than Z.
			foreach (string device in Enum.GetNames<isHEX>())
			{
				if (name.StartsWith(device, StringComparison.Ordinal) && device.Length > letters.Length)
				{
					letters = device;
				}
			}
			// A name of only letters, such as ZR, or an empty name (letters also empty) gives
			// DevShortErr. This test comes first, so an empty name does not give DevFormatErr.
			if (name.Length == letters.Length)
			{
				return (int)enumErrorCode.DevShortErr;
			}
			if (letters.Length == 0)
			{
				return (int)enumErrorCode.DevFormatErr;
			}
			// Hexadecimal for X, Y, W and B; NumberStyles.None allows digits only, so D1A fails
			// while W1A reads 26.
			NumberStyles radix = (Enum.Parse<isHEX>(letters) != 0) ? NumberStyles.AllowHexSpecifier : NumberStyles.None;
			if (!uint.TryParse(name.AsSpan(letters.Length), radix, null, out uint number) || number > 0xFFFFFF)
			{
				return (int)enumErrorCode.DevFormatErr;
			}
			word = Enum.Parse<isWORD>(letters) != 0;
			// Number in the low 3 bytes, code in the top byte, written little-endian: D100 is
			// written 64 00 00 A8.
			data.Write(number | (uint)(DeviceCodes[letters] << 24));
			return NothingErr;
		}

		/// <summary>
		/// Sends one request and waits TimeoutSec for its answer, whose data must be answerLength bytes.
		/// Returns the PLC's end code where it is not 0.
		/// </summary>
		private static int Exchange(MX* mx, ushort command, ushort subcommand, BinaryWriter data, byte* answer, int answerLength)
		{
			if (mx->sock == IntPtr.Zero)
			{
				return (int)enumErrorCode.SendErr;
			}
			Socket sock = (Socket)GCHandle.FromIntPtr(mx->sock).Target;
			byte[] body = ((MemoryStream)data.BaseStream).ToArray();
			BinaryWriter request = Data();
			// Fixed start of every request; the answer must begin D0 00.
			request.Write(new byte[] { 0x50, 0x00, 0x00, 0xFF, 0xFF, 0x03, 0x00 });
			// The length counts what follows it: timer, command and subcommand (2 bytes each) and
			// the data.
			request.Write((ushort)(6 + body.Length));
			request.Write((ushort)(mx->timeout * 4));
			request.Write(command);
			request.Write(subcommand);
			request.Write(body);
			try
			{
				sock.Send(((MemoryStream)request.BaseStream).ToArray());
			}
			catch (SocketException)
			{
				return (int)enumErrorCode.SendErr;
			}
			// In milliseconds; a timeout of 0 gives 0, which Socket treats as no timeout.
			sock.ReceiveTimeout = mx->timeout * 1000;
			// Answer head: 7 header bytes, a 2-byte length and a 2-byte end code that the length
			// includes, hence length - 2 bytes still to read.
			byte[] head = new byte[11];
			int result = Receive(sock, head);
			if (result != NothingErr)
			{
				return result;
			}
			int length = head[7] | (head[8] << 8);
			if (head[0] != 0xD0 || head[1] != 0 || length < 2)
			{
				return (int)enumErrorCode.RcvDatErr;
			}
			byte[] rest = new byte[length - 2];
			result = Receive(sock, rest);
			if (result != NothingErr)
			{
				return result;
			}
			int endCode = head[9] | (head[10] << 8);
			if (endCode != 0)
			{
				// A nonzero end code is returned as is, such as 0xC051, a value outside
				// enumErrorCode.
				return endCode;
			}
			// Writes pass 0 and a null answer, so their answer must carry no data.
			if (rest.Length != answerLength)
			{
				return (int)enumErrorCode.RcvDatErr;
			}
			rest.CopyTo(new Span<byte>(answer, answerLength));
			return NothingErr;
		}

		private static int Receive(Socket sock, byte[] buffer)
		{
			try
			{
				for (int got = 0; got < buffer.Length; )
				{
					// Receive may return fewer bytes than asked, so the loop reads until the
					// buffer is full; 0 means the peer closed.
					int count = sock.Receive(buffer, got, buffer.Length - got, SocketFlags.None);
					if (count == 0)
					{
						return (int)enumErrorCode.RcvErr;
					}
					got += count;
				}
			}
			catch (SocketException e) when (e.SocketErrorCode == SocketError.TimedOut)
			{
				return (int)enumErrorCode.RcvTimeOut;
			}
			catch (SocketException)
			{
				return (int)enumErrorCode.RcvErr;
			}
			return NothingErr;
		}
	}
}
