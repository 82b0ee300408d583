namespace Brarovo.Framework.Common.Print.VirtualTape.Encoders
{
    /// <summary>The encoders that turn print markup into what its consumer takes.</summary>
    public static class MarkupEncoderFactory
    {
        /// <summary>Markup to the text a front agent prints.</summary>
        public static readonly XmlToAgentStringEncoder XmlToAgentStringEncoder = new XmlToAgentStringEncoder();

        /// <summary>A laid-out tape to the XML document a device takes.</summary>
        public static readonly XmlEncoder XmlEncoder = new XmlEncoder();

        /// <summary>A laid-out tape to the plain text a file printer writes.</summary>
        public static readonly FileEncoder FileEncoder = new FileEncoder();
    }
}
