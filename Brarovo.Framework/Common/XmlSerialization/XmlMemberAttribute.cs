using System;

namespace Brarovo.Framework.Common.XmlSerialization
{
    /// <summary>
    /// Marks a member whose value is kept as XML text.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class XmlMemberAttribute : Attribute
    {
    }
}
