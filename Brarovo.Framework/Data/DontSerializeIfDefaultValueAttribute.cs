using System;

namespace Brarovo.Framework.Data
{
    /// <summary>
    /// Marks a member that is left out of the XML while it holds its type's default value.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class DontSerializeIfDefaultValueAttribute : Attribute
    {
    }
}
