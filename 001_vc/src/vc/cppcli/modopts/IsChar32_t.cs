/*
 * Empty internal class with only an explicit parameterless constructor and no state.
 */
namespace vc.cppcli.modopts
{
    internal class IsChar32_t
    {
        public IsChar32_t()
        {
        }
    }
}
