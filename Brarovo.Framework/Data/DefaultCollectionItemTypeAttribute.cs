using System;

namespace Brarovo.Framework.Data
{
    /// <summary>
    /// Gives the type to create for the items of a collection member whose item elements name no class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class DefaultCollectionItemTypeAttribute : Attribute
    {
        public DefaultCollectionItemTypeAttribute(Type type)
        {
            Type = type;
        }

        public Type Type { get; }
    }
}
