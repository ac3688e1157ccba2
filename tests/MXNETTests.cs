/*
 * xUnit tests that drive MXNET against one PlcStandIn shared by all tests on a loopback port the
 * system picks. Bare TcpListeners cover connection failure, timeout and close. The shared memory
 * persists across tests, so each test uses its own addresses.
 */
using System.Net;
using System.Net.Sockets;
using SimpleGXC;
using Xunit;

public class MXNETTests
{
	private const ushort Ok = (ushort)enumErrorCode.NothingErr;

	/// <summary>
	/// Port 0 lets the system choose a free port; Plc.Port reads the one chosen.
	/// </summary>
	private static readonly PlcStandIn Plc = new PlcStandIn(0);

	private static MXNET Open()
	{
		MXNET plc = new MXNET("127.0.0.1", (ushort)Plc.Port) { TimeoutSec = 5 };
		Assert.Equal(Ok, plc.SockOpen());
		return plc;
	}

	[Fact]
	public void OpenAndClose()
	{
		using MXNET plc = Open();
		Assert.Equal(Ok, plc.SockClose());
	}

	[Fact]
	public void BlockWriteThenRead()
	{
		using MXNET plc = Open();
		ushort[] dat = new ushort[3];
		Assert.Equal(Ok, plc.WriteDeviceBlock("D100", 3, new ushort[] { 11, 22, 33 }));
		Assert.Equal(Ok, plc.ReadDeviceBlock("D100", 3, ref dat));
		Assert.Equal(new ushort[] { 11, 22, 33 }, dat);
		// W is hexadecimal, so W1A is W26. Reading two points from W19 gives 0 for the unwritten
		// W25, and dat[2] keeps 33 from the previous read.
		Assert.Equal(Ok, plc.WriteDeviceBlock("W1A", 1, new ushort[] { 0xBEEF }));
		Assert.Equal(Ok, plc.ReadDeviceBlock("W19", 2, ref dat));
		Assert.Equal(new ushort[] { 0, 0xBEEF, 33 }, dat);
	}

	[Fact]
	public void RandomWriteThenReadInBothForms()
	{
		using MXNET plc = Open();
		ushort[] dat = new ushort[3];
		Assert.Equal(Ok, plc.WriteDeviceRandom(new[] { "D200", "W2F", "R7" }, 3, new ushort[] { 1, 2, 3 }));
		Assert.Equal(Ok, plc.ReadDeviceRandom("D200\nW2F\nR7", 3, ref dat));
		Assert.Equal(new ushort[] { 1, 2, 3 }, dat);
		Assert.Equal(Ok, plc.WriteDeviceRandom("D201\nZR9", 2, new ushort[] { 4, 5 }));
		// Values come back in the order the names are given; dat[2] keeps 3.
		Assert.Equal(Ok, plc.ReadDeviceRandom(new[] { "ZR9", "D201" }, 2, ref dat));
		Assert.Equal(new ushort[] { 5, 4, 3 }, dat);
	}

	[Fact]
	public void SetDeviceOnWordAndBitDevices()
	{
		using MXNET plc = Open();
		ushort[] dat = new ushort[1];
		Assert.Equal(Ok, plc.SetDevice("D300", 1234));
		Assert.Equal(Ok, plc.ReadDeviceBlock("D300", 1, ref dat));
		Assert.Equal(1234, dat[0]);
		Assert.Equal(Ok, plc.SetDevice("M5", 1));
		Assert.Equal(Ok, plc.SetDevice("M6", 1));
		Assert.Equal(Ok, plc.SetDevice("M6", 0));
		// A word read of M0 packs M0 to M15 with M0 in bit 0, so only M5 being on gives 32.
		Assert.Equal(Ok, plc.ReadDeviceBlock("M0", 1, ref dat));
		Assert.Equal(1 << 5, dat[0]);
	}

	[Fact]
	public void BufferWriteThenRead()
	{
		using MXNET plc = Open();
		ushort[] dat = new ushort[3];
		Assert.Equal(Ok, plc.WriteBuffer(1, 0x10, 3, new ushort[] { 7, 8, 9 }));
		// Address 0x11 is one word after 0x10, so the two words read are 8 and 9; module 2 has its
		// own memory, all zero.
		Assert.Equal(Ok, plc.ReadBuffer(1, 0x11, 2, ref dat));
		Assert.Equal(new ushort[] { 8, 9, 0 }, dat);
		Assert.Equal(Ok, plc.ReadBuffer(2, 0x10, 3, ref dat));
		Assert.Equal(new ushort[3], dat);
	}

	[Fact]
	public void DisposeClosesTheConnection()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		MXNET plc = new MXNET("localhost", (ushort)((IPEndPoint)listener.LocalEndpoint).Port);
		Assert.Equal(Ok, plc.SockOpen());
		using Socket peer = listener.AcceptSocket();
		plc.Dispose();
		peer.ReceiveTimeout = 5000;
		// Receive returning 0 shows the peer saw the connection closed by Dispose.
		Assert.Equal(0, peer.Receive(new byte[1]));
		listener.Stop();
	}

	[Fact]
	public void BadDeviceNames()
	{
		using MXNET plc = Open();
		ushort[] dat = new ushort[2];
		Assert.Equal((ushort)enumErrorCode.DevShortErr, plc.ReadDeviceBlock("", 1, ref dat));
		Assert.Equal((ushort)enumErrorCode.DevShortErr, plc.SetDevice("ZR", 1));
		// The single string splits into one name while figs is 2.
		Assert.Equal((ushort)enumErrorCode.DevShortErr, plc.ReadDeviceRandom("D0", 2, ref dat));
		// Q5 starts with no known letters, D1A is not decimal and X1G is not hexadecimal.
		Assert.Equal((ushort)enumErrorCode.DevFormatErr, plc.ReadDeviceBlock("Q5", 1, ref dat));
		Assert.Equal((ushort)enumErrorCode.DevFormatErr, plc.WriteDeviceBlock("D1A", 1, dat));
		Assert.Equal((ushort)enumErrorCode.DevFormatErr, plc.WriteDeviceRandom(new[] { "D0", "X1G" }, 2, dat));
	}

	[Fact]
	public void ConnectionErrors()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		ushort port = (ushort)((IPEndPoint)listener.LocalEndpoint).Port;
		// Stopping the listener leaves a port that refuses connections, so open fails and the
		// record stays closed.
		listener.Stop();
		using MXNET plc = new MXNET("127.0.0.1", port);
		ushort[] dat = new ushort[1];
		Assert.Equal((ushort)enumErrorCode.OpenErr, plc.SockOpen());
		Assert.Equal((ushort)enumErrorCode.CloseErr, plc.SockClose());
		Assert.Equal((ushort)enumErrorCode.SendErr, plc.ReadDeviceBlock("D0", 1, ref dat));
	}

	[Fact]
	public void ReceiveTimesOutWhenNoAnswerComes()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		using MXNET plc = new MXNET("127.0.0.1", (ushort)((IPEndPoint)listener.LocalEndpoint).Port) { TimeoutSec = 1 };
		Assert.Equal(Ok, plc.SockOpen());
		ushort[] dat = new ushort[1];
		Assert.Equal((ushort)enumErrorCode.RcvTimeOut, plc.ReadDeviceBlock("D0", 1, ref dat));
		listener.Stop();
	}

	[Fact]
	public void EndCodeIsHandedBack()
	{
		using MXNET plc = Open();
		ushort[] dat = new ushort[961];
		// 961 points is over PlcStandIn's limit of 960, so its end code 0xC051 comes back
		// unchanged.
		Assert.Equal(0xC051, plc.ReadDeviceBlock("D0", 961, ref dat));
	}
}
