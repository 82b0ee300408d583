namespace Brarovo.Framework.Common.Print.VirtualTape.Encoders
{
    /// <summary>The encoders that turn print markup into what its consumer takes.</summary>
    public static class MarkupEncoderFactory
    {
        /// <summary>Markup to the text a front agent prints.</summary>
        public static readonly XmlToAgentStringEncoder XmlToAgentStringEncoder = new XmlToAgentStringEncoder();
    }
}
