using System.Globalization;
using System.Xml;

using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Common.XmlSerialization.Serializers;
using Brarovo.Framework.Common.XmlSerialization.SerializationContexts;

namespace Brarovo.CashServer.Data
{
    /// <summary>
    /// Writes a colour as the text of its ARGB value (<see cref="RgbColor.ToArgb"/>), read back
    /// through <see cref="RgbColor(int)"/>.
    /// </summary>
    internal sealed class RgbColorSerializer : ISerializer<RgbColor>
    {
        public void WriteElementContent(XmlWriter writer, RgbColor value, bool byValue,
            ISerializationContext context, SerializationMetadata metadata)
        {
            writer.WriteString(value.ToArgb().ToString(CultureInfo.InvariantCulture));
        }

        public RgbColor ReadElementContent(XmlReader reader, bool byValue, IDeserializationContext context,
            SerializationMetadata metadata)
        {
            return new RgbColor(int.Parse(ElementText.Read(reader), NumberStyles.Integer, CultureInfo.InvariantCulture));
        }

        /// <summary>The colour is a value: a clone is the same colour.</summary>
        public RgbColor DeepClone(RgbColor value, bool byValue, IDeserializationContext context) => value;

        public string ToDebugString(RgbColor value, int depth) =>
            new string(' ', 2 * depth) + $"RgbColor({value.R}, {value.G}, {value.B})";
    }

    internal static class ElementText
    {
        /// <summary>
        /// The text of the element the reader is on; stops on its end tag (or on the element when
        /// it is empty), as <see cref="ISerializer{T}.ReadElementContent"/> does.
        /// </summary>
        internal static string Read(XmlReader reader)
        {
            if (reader.IsEmptyElement)
                return string.Empty;
            var text = string.Empty;
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.CDATA ||
                    reader.NodeType == XmlNodeType.Whitespace || reader.NodeType == XmlNodeType.SignificantWhitespace)
                {
                    text += reader.Value;
                }
                reader.Read();
            }
            return text;
        }
    }
}
