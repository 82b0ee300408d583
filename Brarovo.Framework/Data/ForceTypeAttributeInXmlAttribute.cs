using System;

namespace Brarovo.Framework.Data
{
    /// <summary>
    /// Marks a member whose XML element always carries the class name of its value, even when it is the declared type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class ForceTypeAttributeInXmlAttribute : Attribute
    {
    }
}
