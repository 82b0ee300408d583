namespace Brarovo.Framework.Data
{
    /// <summary>
    /// A result that the head office sends as XML text, to be read by the receiver itself.
    /// </summary>
    [DataClass("XmlAsValue")]
    public sealed class XmlAsValue
    {
        private string xml;

        /// <summary>For the deserializer only.</summary>
        private XmlAsValue()
        {
        }

        public string Xml
        {
            get { return xml; }
        }
    }
}
