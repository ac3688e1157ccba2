/*
 * Repeatable assembly-level attribute whose constructor takes one string but keeps nothing from
 * it.
 */
using System;

namespace vc.cppcli.attributes.j
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    internal class CppInlineNamespaceAttribute : Attribute
    {
        public CppInlineNamespaceAttribute(string A_0)
        {
        }
    }
}
