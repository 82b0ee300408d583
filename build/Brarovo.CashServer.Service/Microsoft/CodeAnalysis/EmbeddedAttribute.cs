/*
 * Declares an empty internal sealed attribute whose only member is a parameterless constructor.
 */
using System;

#pragma warning disable RCS1029

namespace Microsoft.CodeAnalysis
{
    internal sealed class EmbeddedAttribute : Attribute
    {
        public EmbeddedAttribute()
        {
        }
    }
}
