/*
 * Pairs a byte success flag and 16-bit error code with a ushort array.
 */
namespace SimpleGXC
{
    public class RcvWORDNET
    {
        public byte Success;

        public ushort[] dat;

        public ushort errorCode;
    }
}
