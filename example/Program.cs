// The README's example: writes D100..D102 to the PLC at the given host and port, and reads them back.
using System;
using SimpleGXC;

public static class Program
{
	public static void Main(string[] args)
	{
		MXNET plc = new MXNET(args[0], ushort.Parse(args[1]));
		plc.TimeoutSec = 5;
		Console.WriteLine("SockOpen: " + plc.SockOpen());
		ushort[] written = { 100, 200, 300 };
		Console.WriteLine("WriteDeviceBlock D100: " + plc.WriteDeviceBlock("D100", 3u, written));
		ushort[] read = new ushort[3];
		Console.WriteLine("ReadDeviceBlock D100: " + plc.ReadDeviceBlock("D100", 3u, ref read));
		Console.WriteLine("D100..D102: " + string.Join(", ", read));
		Console.WriteLine("SockClose: " + plc.SockClose());
		plc.Dispose();
	}
}
