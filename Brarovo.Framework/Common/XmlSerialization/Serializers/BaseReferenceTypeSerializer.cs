using System.Xml;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Common.XmlSerialization.SerializationContexts;

namespace Brarovo.Framework.Common.XmlSerialization.Serializers
{
    /// <summary>
    /// Base of the serializers written for one reference type; register them with
    /// <see cref="SerializersManager.AddSerializer{T}"/>.
    /// </summary>
    public abstract class BaseReferenceTypeSerializer<T> : ISerializer<T>
        where T : class
    {
        public abstract void WriteElementContent(XmlWriter writer, T value, bool byValue,
            ISerializationContext context, SerializationMetadata metadata);

        public abstract T ReadElementContent(XmlReader reader, bool byValue, IDeserializationContext context,
            SerializationMetadata metadata);

        public abstract T DeepClone(T value, bool byValue, IDeserializationContext context);

        public abstract string ToDebugString(T value, int depth);
    }
}
