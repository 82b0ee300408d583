using System;

namespace Brarovo.Framework.Data
{
    /// <summary>
    /// Marks a constructor parameter or member that holds the id of an entity.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class EntityIdAttribute : Attribute
    {
    }
}
