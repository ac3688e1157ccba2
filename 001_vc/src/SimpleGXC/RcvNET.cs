/*
 * Carries a byte success flag and an unsigned 16-bit error code.
 */
namespace SimpleGXC
{
    public class RcvNET
    {
        public byte Success;

        public ushort errorCode;
    }
}
