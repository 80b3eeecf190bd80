/*
 * Defines an attribute, itself tagged with the marker attribute, that holds a byte array of
 * nullability flags for the element it decorates.
 */
using Microsoft.CodeAnalysis;
using System;

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.GenericParameter, AllowMultiple = false, Inherited = false)]
    [Microsoft.CodeAnalysis.Embedded]
    internal sealed class NullableAttribute : Attribute
    {
        public readonly byte[] NullableFlags;

        public NullableAttribute(byte flag)
        {
            // A single flag is wrapped in a one-element array, so readers see the same shape as
            // with the array constructor.
            NullableFlags = new byte[] { flag };
        }

        public NullableAttribute(byte[] flags)
        {
            // The given array is stored by reference, not copied, so later changes to it show
            // through NullableFlags.
            NullableFlags = flags;
        }
    }
}
