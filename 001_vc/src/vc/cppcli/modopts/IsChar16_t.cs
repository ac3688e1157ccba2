/*
 * Empty internal class with only an explicit parameterless constructor and no state.
 */
namespace vc.cppcli.modopts
{
    internal class IsChar16_t
    {
        public IsChar16_t()
        {
        }
    }
}
