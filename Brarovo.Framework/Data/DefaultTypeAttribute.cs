using System;

namespace Brarovo.Framework.Data
{
    /// <summary>
    /// Gives the type to create for a member whose XML element names no class (the member is declared as a base type or an interface).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class DefaultTypeAttribute : Attribute
    {
        public DefaultTypeAttribute(Type type)
        {
            Type = type;
        }

        public Type Type { get; }
    }
}
