using System.Xml;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Common.XmlSerialization.SerializationContexts;

namespace Brarovo.Framework.Common.XmlSerialization.Serializers
{
    /// <summary>
    /// Writes and reads the content of the XML element that holds a <typeparamref name="T"/>. The
    /// element itself is started and ended by the caller: ReadElementContent starts on the element
    /// and stops on its end tag (or on the element when it is empty).
    /// </summary>
    public interface ISerializer<T>
    {
        void WriteElementContent(XmlWriter writer, T value, bool byValue, ISerializationContext context,
            SerializationMetadata metadata);

        T ReadElementContent(XmlReader reader, bool byValue, IDeserializationContext context,
            SerializationMetadata metadata);

        T DeepClone(T value, bool byValue, IDeserializationContext context);

        string ToDebugString(T value, int depth);
    }
}
