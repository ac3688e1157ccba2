/*
 * ModuleLoadException that carries a second, nested exception beside the inner one. The nested
 * exception travels through serialization under the key "NestedException", which GetObjectData
 * writes and the serialization constructor reads back. ToString prints the message with the inner
 * and nested exceptions in marked sections.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Versioning;
using System.Security;
using System.Security.Permissions;
using vc.cppcli.attributes.j;

namespace CrtImplementationDetails
{
	[Serializable]
	internal class ModuleLoadExceptionHandlerException : ModuleLoadException
	{
		/// <summary>
		/// Placeholders: 0 is the exception type, 1 the message, 2 the inner exception text and 3
		/// the nested exception text.
		/// </summary>
		private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";

		private System.Exception _nestedException;

		public System.Exception NestedException
		{
			get
			{
				return _nestedException;
			}
			set
			{
				_nestedException = value;
			}
		}

		protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			NestedException = (System.Exception)info.GetValue("NestedException", typeof(System.Exception));
			GC.KeepAlive(this);
		}

		public ModuleLoadExceptionHandlerException(string message, System.Exception innerException, System.Exception nestedException)
			: base(message, innerException)
		{
			NestedException = nestedException;
		}

		public override string ToString()
		{
			// A missing inner or nested exception gives an empty section rather than the word
			// null.
			string inner = ((InnerException == null) ? string.Empty : InnerException.ToString());
			string nested = ((NestedException == null) ? string.Empty : NestedException.ToString());
			object[] array = new object[4];
			array[0] = GetType();
			array[1] = Message ?? string.Empty;
			array[2] = inner ?? string.Empty;
			array[3] = nested ?? string.Empty;
			string result = string.Format(formatString, array);
			GC.KeepAlive(this);
			return result;
		}

		[SecurityCritical]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("NestedException", NestedException, typeof(System.Exception));
			GC.KeepAlive(this);
		}
	}
}
