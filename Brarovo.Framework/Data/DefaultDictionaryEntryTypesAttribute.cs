using System;

namespace Brarovo.Framework.Data
{
    /// <summary>
    /// Gives the key and value types to create for the entries of a dictionary member whose elements name no class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class DefaultDictionaryEntryTypesAttribute : Attribute
    {
        public Type DefaultKeyType { get; set; }

        public Type DefaultValueType { get; set; }
    }
}
