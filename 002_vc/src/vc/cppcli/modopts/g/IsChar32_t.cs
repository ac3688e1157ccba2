/*
 * An empty internal class whose only member is a parameterless constructor.
 */
namespace vc.cppcli.modopts.g
{
	internal class IsChar32_t
	{
		public IsChar32_t()
		{
		}
	}
}
