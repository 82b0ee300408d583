using System;

namespace Brarovo.Framework.Common.XmlSerialization.Serializators.Containers
{
    /// <summary>
    /// Marks a collection that, like a <see cref="NoMergeContainerAttribute"/> value, replaces the old
    /// one as a whole when an entity is read again, its items copied rather than shared.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Parameter)]
    public sealed class DeepCloneNoMergeContainerCollectionAttribute : Attribute
    {
    }
}
