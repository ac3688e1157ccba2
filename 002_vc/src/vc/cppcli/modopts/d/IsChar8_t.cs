/*
 * An empty internal class whose only member is a parameterless constructor.
 */
namespace vc.cppcli.modopts.d
{
	internal class IsChar8_t
	{
		public IsChar8_t()
		{
		}
	}
}
