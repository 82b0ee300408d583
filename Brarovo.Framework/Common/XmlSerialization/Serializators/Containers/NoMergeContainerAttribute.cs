using System;

namespace Brarovo.Framework.Common.XmlSerialization.Serializators.Containers
{
    /// <summary>
    /// Marks a value that replaces the old one as a whole when an entity is read again, rather than
    /// being merged into it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Parameter)]
    public sealed class NoMergeContainerAttribute : Attribute
    {
    }
}
