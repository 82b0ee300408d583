using System;

namespace Brarovo.Framework.Data
{
    /// <summary>
    /// Marks a data member whose field initializer gives its default value, so a missing XML element keeps it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class HasDefaultValueAttribute : Attribute
    {
    }
}
