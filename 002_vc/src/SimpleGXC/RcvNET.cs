/*
 * Plain data holder pairing a Success byte with a 16-bit error code; both start at zero.
 */
namespace SimpleGXC
{
    public class RcvNET
    {
        public byte Success;
        public ushort errorCode;

        public RcvNET()
        {
        }
    }
}
