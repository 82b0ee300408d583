namespace Brarovo.Framework.Common.XmlSerialization
{
    /// <summary>
    /// How <see cref="Serializer.GetXmlText(object, SerializationFormatSettings)"/> lays out its text.
    /// </summary>
    public sealed class SerializationFormatSettings
    {
        /// <summary>With an XML declaration, indented.</summary>
        public static readonly SerializationFormatSettings Default = new SerializationFormatSettings(false, true);

        /// <summary>A bare element on one line, as stored in the database.</summary>
        public static readonly SerializationFormatSettings WithoutXmlDeclarationAndIndentation = new SerializationFormatSettings(true, false);

        public SerializationFormatSettings(bool omitXmlDeclaration, bool indent)
        {
            OmitXmlDeclaration = omitXmlDeclaration;
            Indent = indent;
        }

        public bool OmitXmlDeclaration { get; }

        public bool Indent { get; }
    }
}
