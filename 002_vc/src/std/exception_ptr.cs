/*
 * An 8-byte sequential struct with no fields of its own; its static Destroy clears the value in
 * place through Module1.ExceptionPtrDestroy.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using CrtImplementationDetails;
using SimpleGXCREFNET_x86;
using vc.cppcli.attributes.g;
using vc.cppcli.attributes.i;
using vc.cppcli.attributes.j;
using vc.cppcli.modopts.g;
using vc.cppcli.modopts.i;
using vc.cppcli.modopts.j;

namespace std
{
	[NativeCppClass]
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct exception_ptr
	{
		[SpecialName]
		public static unsafe void Destroy(exception_ptr* ptr)
		{
			Module1.ExceptionPtrDestroy(ptr);
		}
	}
}
