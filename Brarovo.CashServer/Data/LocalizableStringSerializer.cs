using System.Xml;

using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Common.XmlSerialization.Serializers;
using Brarovo.Framework.Common.XmlSerialization.SerializationContexts;

namespace Brarovo.CashServer.Data
{
    /// <summary>
    /// Writes a localizable string as the text of its value or resource id, a resource id marked
    /// by the attribute res="1", so that it is resolved again by whoever reads it. The default
    /// value (no text at all) is an empty element and reads back as the default value.
    /// </summary>
    internal sealed class LocalizableStringSerializer : ISerializer<LocalizableString>
    {
        private const string ResourceIdAttribute = "res";

        public void WriteElementContent(XmlWriter writer, LocalizableString value, bool byValue,
            ISerializationContext context, SerializationMetadata metadata)
        {
            if (value.IsResourceId)
                writer.WriteAttributeString(ResourceIdAttribute, "1");
            if (value.ValueOrResourceId != null)
                writer.WriteString(value.ValueOrResourceId);
        }

        public LocalizableString ReadElementContent(XmlReader reader, bool byValue, IDeserializationContext context,
            SerializationMetadata metadata)
        {
            var isResourceId = reader.GetAttribute(ResourceIdAttribute) == "1";
            var isEmpty = reader.IsEmptyElement;
            var text = ElementText.Read(reader);
            if (isResourceId)
                return LocalizableString.FromResourceId(text);
            return isEmpty ? new LocalizableString() : LocalizableString.FromValue(text);
        }

        /// <summary>The string is a value: a clone is the same string.</summary>
        public LocalizableString DeepClone(LocalizableString value, bool byValue, IDeserializationContext context) => value;

        public string ToDebugString(LocalizableString value, int depth) =>
            new string(' ', 2 * depth) + (value.IsResourceId ? "resource " : string.Empty) + value.ValueOrResourceId;
    }
}
