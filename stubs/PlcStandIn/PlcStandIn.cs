// A stand-in for a PLC, which this project does not have: it answers MC protocol requests (3E frame,
// binary codes) on 127.0.0.1 from device and buffer memory of its own, which starts at zero.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public class PlcStandIn
{
	// X, Y, M, L, F, V, B, TS, TC, CS, CC hold a bit a point; the other devices a word a point.
	private static readonly byte[] BitDevices = { 0x9C, 0x9D, 0x90, 0x92, 0x93, 0x94, 0xA0, 0xC1, 0xC0, 0xC4, 0xC3 };

	private readonly TcpListener listener;

	// Keyed by device code << 24 | device number.
	private readonly Dictionary<uint, ushort> devices = new Dictionary<uint, ushort>();

	private readonly Dictionary<(ushort module, uint address), byte> buffers = new Dictionary<(ushort, uint), byte>();

	public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

	public PlcStandIn(int port)
	{
		listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		new Thread(() =>
		{
			while (true)
			{
				TcpClient client = listener.AcceptTcpClient();
				new Thread(() => Serve(client)) { IsBackground = true }.Start();
			}
		}) { IsBackground = true }.Start();
	}

	public static void Main(string[] args)
	{
		PlcStandIn plc = new PlcStandIn(int.Parse(args[0]));
		Console.WriteLine($"PLC stand-in listening on 127.0.0.1:{plc.Port}");
		Thread.Sleep(Timeout.Infinite);
	}

	private void Serve(TcpClient client)
	{
		using (client)
		{
			NetworkStream stream = client.GetStream();
			byte[] head = new byte[9];
			try
			{
				while (true)
				{
					stream.ReadExactly(head);
					byte[] request = new byte[head[7] | (head[8] << 8)];
					stream.ReadExactly(request);
					MemoryStream answer = new MemoryStream();
					ushort endCode;
					lock (devices)
					{
						endCode = Answer(new BinaryReader(new MemoryStream(request)), new BinaryWriter(answer));
					}
					byte[] data = endCode == 0 ? answer.ToArray() : Array.Empty<byte>();
					BinaryWriter response = new BinaryWriter(stream);
					response.Write(new byte[] { 0xD0, 0x00, head[2], head[3], head[4], head[5], head[6] });
					response.Write((ushort)(2 + data.Length));
					response.Write(endCode);
					response.Write(data);
				}
			}
			catch (IOException)
			{
			}
		}
	}

	private ushort Answer(BinaryReader request, BinaryWriter answer)
	{
		// The monitoring timer is read and ignored here, whereas a PLC uses it as its wait limit
		// for the request.
		request.ReadUInt16();
		ushort command = request.ReadUInt16();
		ushort subcommand = request.ReadUInt16();
		if (subcommand != 0 && (command != 0x1401 || subcommand != 1))
		{
			return 0xC059;
		}
		switch (command)
		{
			case 0x0401:
			case 0x1401:
			{
				uint device = request.ReadUInt32();
				int points = request.ReadUInt16();
				if (points == 0 || points > 960)
				{
					return 0xC051;
				}
				byte[] bits = subcommand == 1 ? request.ReadBytes((points + 1) / 2) : null;
				uint step = IsBit(device) ? 16u : 1u;
				for (uint i = 0; i < points; i++)
				{
					if (bits != null)
					{
						devices[device + i] = (ushort)(((bits[i / 2] >> ((i % 2 == 0) ? 4 : 0)) & 0xF) != 0 ? 1 : 0);
					}
					else if (command == 0x1401)
					{
						WriteWord(device + i * step, request.ReadUInt16());
					}
					else
					{
						answer.Write(ReadWord(device + i * step));
					}
				}
				return 0;
			}
			case 0x0403:
			case 0x1402:
			{
				int points = request.ReadByte();
				// The double-word point count is read and ignored, so double-word devices in a
				// random request are never handled, unlike a PLC, which reads them after the word
				// devices.
				request.ReadByte();
				if (points == 0 || points > 960)
				{
					return 0xC051;
				}
				for (int i = 0; i < points; i++)
				{
					uint device = request.ReadUInt32();
					if (command == 0x1402)
					{
						WriteWord(device, request.ReadUInt16());
					}
					else
					{
						answer.Write(ReadWord(device));
					}
				}
				return 0;
			}
			case 0x0613:
			case 0x1613:
			{
				uint address = request.ReadUInt32();
				int count = request.ReadUInt16();
				ushort module = request.ReadUInt16();
				if (count == 0 || count > 1920)
				{
					return 0xC051;
				}
				for (uint i = 0; i < count; i++)
				{
					if (command == 0x1613)
					{
						buffers[(module, address + i)] = request.ReadByte();
					}
					else
					{
						answer.Write(buffers.GetValueOrDefault((module, address + i)));
					}
				}
				return 0;
			}
		}
		return 0xC059;
	}

	private static bool IsBit(uint device)
	{
		return Array.IndexOf(BitDevices, (byte)(device >> 24)) >= 0;
	}

	// Word access to a bit device packs 16 points, the first point in bit 0.
	private ushort ReadWord(uint device)
	{
		if (!IsBit(device))
		{
			return devices.GetValueOrDefault(device);
		}
		int word = 0;
		for (int bit = 0; bit < 16; bit++)
		{
			word |= devices.GetValueOrDefault(device + (uint)bit) << bit;
		}
		return (ushort)word;
	}

	private void WriteWord(uint device, ushort word)
	{
		if (!IsBit(device))
		{
			devices[device] = word;
			return;
		}
		for (int bit = 0; bit < 16; bit++)
		{
			devices[device + (uint)bit] = (ushort)((word >> bit) & 1);
		}
	}
}
