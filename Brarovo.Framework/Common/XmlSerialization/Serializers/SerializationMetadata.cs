using System;

namespace Brarovo.Framework.Common.XmlSerialization.Serializers
{
    /// <summary>
    /// What the declaration of a value tells its serializer: the types to make when the XML names no
    /// class (<see cref="DefaultType"/> is the item type for a collection), and how to write it.
    /// </summary>
    public sealed class SerializationMetadata
    {
        internal static readonly SerializationMetadata Empty = new SerializationMetadata(null);

        public SerializationMetadata(Type defaultType)
            : this(defaultType, null, null, false, false)
        {
        }

        /// <param name="byValue">When true, the entities the value refers to are written in full too, not by id.</param>
        /// <param name="dontSerializeIfDefaultValue">When true, fields holding their default value are left out.</param>
        public SerializationMetadata(Type defaultType, Type defaultKeyType, Type defaultValueType, bool byValue,
            bool dontSerializeIfDefaultValue)
        {
            DefaultType = defaultType;
            DefaultKeyType = defaultKeyType;
            DefaultValueType = defaultValueType;
            ByValue = byValue;
            DontSerializeIfDefaultValue = dontSerializeIfDefaultValue;
        }

        public Type DefaultType { get; }

        public Type DefaultKeyType { get; }

        public Type DefaultValueType { get; }

        public bool ByValue { get; }

        public bool DontSerializeIfDefaultValue { get; }
    }
}
