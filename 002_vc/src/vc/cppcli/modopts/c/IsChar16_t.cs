/*
 * An empty internal class whose only member is a parameterless constructor.
 */
namespace vc.cppcli.modopts.c
{
	internal class IsChar16_t
	{
		public IsChar16_t()
		{
		}
	}
}
