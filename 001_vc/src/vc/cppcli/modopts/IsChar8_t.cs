/*
 * Empty internal class with only an explicit parameterless constructor and no state.
 */
namespace vc.cppcli.modopts
{
    internal class IsChar8_t
    {
        public IsChar8_t()
        {
        }
    }
}
