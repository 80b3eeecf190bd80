/*
 * Declares a member-less marker attribute, allowed once per class, struct, enum, interface or
 * delegate, and not inherited.
 */
using System;

namespace Microsoft.CodeAnalysis
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Delegate | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Interface, AllowMultiple = false, Inherited = false)]
    sealed class EmbeddedAttribute : Attribute { }
}
