/*
 * Turns a dictionary from barcode strings to BarcodeKind into XML child elements and back. The
 * writer emits, for every entry, a <k> element holding the key followed by a <v> element holding
 * the enum name. The reader walks the children of the current element, pairing each <k> with the
 * <v> that follows it. It also accepts bare <i> items, which become keys with the default kind.
 * Two private helpers do the reading: one collects an element's text and leaves the reader on its
 * closing node, and the other steps past that node to find the matching value.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Common.XmlSerialization.Serializers;
using Brarovo.Framework.Common.XmlSerialization.SerializationContexts;

namespace Brarovo.CashServer.Data
{
    /// <summary>
    /// Сериализатор словаря штрихкодов в виде пар <c>&lt;k&gt;код&lt;/k&gt;&lt;v&gt;вид&lt;/v&gt;</c>.
    /// </summary>
    /// <remarks>
    /// При чтении также понимает легаси-элементы <c>&lt;i&gt;</c> (список кодов без значения).
    /// </remarks>
    internal sealed class LegacyTolerantBarcodeDictionarySerializer
        : BaseReferenceTypeSerializer<Dictionary<string, BarcodeKind>>
    {
        /// <summary>
        /// Element names shared by the writer and the reader; renaming one stops data already
        /// written under the old name from being read.
        /// </summary>
        private const string KeyElementName = "k";
        private const string ValueElementName = "v";
        private const string LegacyListItemElementName = "i";

        /// <summary>
        /// Copies the entries into a new dictionary, so adding or removing entries in the copy
        /// leaves the source untouched; a null input gives null.
        /// </summary>
        public override Dictionary<string, BarcodeKind> DeepClone(
            Dictionary<string, BarcodeKind> value,
            bool byValue,
            IDeserializationContext context)
            => value != null ? new Dictionary<string, BarcodeKind>(value) : null;

        public override void WriteElementContent(
            XmlWriter writer,
            Dictionary<string, BarcodeKind> value,
            bool byValue,
            ISerializationContext context,
            SerializationMetadata metadata)
        {
            // Каждая пара записывается как <k>ключ</k><v>значение</v>
            foreach (var kv in value)
            {
                // Entries come out in the dictionary's enumeration order, and the kind is written
                // by name through ToString, which ParseKind reads back.
                writer.WriteElementString(KeyElementName, kv.Key);
                writer.WriteElementString(ValueElementName, kv.Value.ToString());
            }
        }

        public override Dictionary<string, BarcodeKind> ReadElementContent(
            XmlReader reader,
            bool byValue,
            IDeserializationContext context,
            SerializationMetadata metadata)
        {
            // An empty container such as <x/> has no children and no end tag, so it yields an
            // empty dictionary without moving the reader.
            var result = new Dictionary<string, BarcodeKind>();

            if (reader.IsEmptyElement)
            {
                return result;
            }

            // The container's own end tag is recognised by this depth, since end tags of nested
            // elements sit deeper.
            int parentDepth = reader.Depth;
            reader.Read();

            // Пробегаемся по потоку элементов и читаем
            while (reader.NodeType != XmlNodeType.None)
            {
                // Stops on the container's closing tag and leaves the reader there; reaching the
                // end of input (NodeType None) instead falls through to the final return with
                // whatever was read so far.
                if (reader.NodeType == XmlNodeType.EndElement && reader.Depth == parentDepth)
                {
                    return result;
                }

                if (reader.NodeType == XmlNodeType.Element && reader.Name == KeyElementName)
                {
                    // Reads up to </k>; ReadValueElementContent then moves on to the next sibling,
                    // and the Read below steps past it.
                    string key = ReadTextElementContent(reader);

                    BarcodeKind value = ReadValueElementContent(reader);
                    // Empty keys are dropped, while a repeated key keeps the last value seen, e.g.
                    // <k>A</k><v>X</v><k>A</k><v>Y</v> gives A=Y.
                    if (!string.IsNullOrEmpty(key))
                    {
                        result[key] = value;
                    }
                    reader.Read();
                    continue;
                }

                if (reader.NodeType == XmlNodeType.Element && reader.Name == LegacyListItemElementName)
                {
                    string listItem = ReadTextElementContent(reader);
                    if (!string.IsNullOrEmpty(listItem))
                    {
                        // Legacy items carry no kind, so they get the enum default.
                        result[listItem] = default(BarcodeKind);
                    }
                    reader.Read();
                    continue;
                }

                // Any other node, such as whitespace or an unrecognised element, is stepped over
                // one node at a time.
                reader.Read();
            }

            return result;
        }

        public override string ToDebugString(Dictionary<string, BarcodeKind> value, int depth)
        {
            if (depth == 0)
            {
                return "{..." + value.Count + "}";
            }

            var contents = new StringBuilder();
            foreach (var kv in value)
            {
                if (contents.Length > 0) contents.Append("; ");
                contents.Append(kv.Key).Append('=').Append(kv.Value);
            }
            return "{" + contents + "}";
        }

        /// <summary>
        /// Leaves the reader on the element's end tag, or on the element itself when it is empty.
        /// Only the last text, CDATA or significant-whitespace node is kept, so
        /// &lt;k&gt;ab&lt;!--c--&gt;cd&lt;/k&gt; gives "cd"; an element without text gives an empty
        /// string.
        /// </summary>
        private static string ReadTextElementContent(XmlReader reader)
        {
            if (reader.IsEmptyElement)
            {
                return string.Empty;
            }

            int depth = reader.Depth;
            string content = null;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement && reader.Depth == depth)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Text
                    || reader.NodeType == XmlNodeType.CDATA
                    || reader.NodeType == XmlNodeType.SignificantWhitespace)
                {
                    content = reader.Value;
                }
            }

            return content ?? string.Empty;
        }

        private static BarcodeKind ReadValueElementContent(XmlReader reader)
        {
            // Moves off the key's end tag and skips whitespace and comments to reach the next real
            // node.
            reader.Read();
            while (reader.NodeType == XmlNodeType.Whitespace
                   || reader.NodeType == XmlNodeType.SignificantWhitespace
                   || reader.NodeType == XmlNodeType.Comment)
            {
                reader.Read();
            }

            // When that node is not a <v> element, the reader is left on it.
            if (reader.NodeType != XmlNodeType.Element || reader.Name != ValueElementName)
            {
                return default(BarcodeKind); // значение потеряно — всё равно запомним ключ
            }

            return ParseKind(ReadTextElementContent(reader));
        }

        /// <summary>
        /// Enum.TryParse accepts member names, case-sensitively, and numeric strings; empty or
        /// unknown text falls back to the default kind.
        /// </summary>
        private static BarcodeKind ParseKind(string raw)
            => Enum.TryParse(raw, out BarcodeKind kind) ? kind : default(BarcodeKind);
    }
}
