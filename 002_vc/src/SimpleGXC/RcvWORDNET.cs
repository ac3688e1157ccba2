/*
 * Same Success and errorCode fields as RcvNET, plus a ushort array that stays null until assigned.
 */
namespace SimpleGXC
{
    public class RcvWORDNET
    {
        public ushort[] dat;

        public byte Success;

        public ushort errorCode;

        public RcvWORDNET()
        {
        }
    }
}
