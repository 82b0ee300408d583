using System;
using System.Xml.Linq;
using Brarovo.Framework.Common.Print.Tags;

namespace Brarovo.Framework.Common.Print.VirtualTape.ParsedElements
{
    /// <summary>
    /// Reads the print markup's elements into their parsed form, for the drivers and encoders. An
    /// element's text is its content; its options are attributes named as the parsed element's
    /// properties (bold, italic, underline, reverse; hri; align; correction, size; id; resizemode).
    /// A missing option takes its plain default: not set, left alignment, medium correction, normal size.
    /// </summary>
    public static class MarkupHelper
    {
        private const string Align = "align";
        private const string ResizeMode = "resizemode";

        /// <summary>A text line of font f0, f1 or f2, its text passed through <paramref name="transformText"/> when given.</summary>
        public static TextElement ParseTextElement(this XElement element, Func<string, string> transformText = null)
        {
            var text = transformText == null ? element.Value : transformText(element.Value);
            return new TextElement(element.Name.LocalName, text,
                Flag(element, "bold"), Flag(element, "italic"), Flag(element, "underline"), Flag(element, "reverse"));
        }

        /// <summary>A barcode; its height is <paramref name="heightRatio"/> of the printable width.</summary>
        public static BarcodeElement ParseBarcodeElement(this XElement element, double heightRatio) =>
            new BarcodeElement(element.Value, Flag(element, "hri"), AlignOf(element), heightRatio);

        public static QrCodeElement ParseQrCodeElement(this XElement element) =>
            new QrCodeElement(element.Value, AlignOf(element),
                (string)element.Attribute("correction") ?? TagAttributes.MEDIUM,
                (string)element.Attribute("size") ?? TagAttributes.NORMAL);

        public static LogoElement ParseLogoElement(this XElement element) =>
            new LogoElement((string)element.Attribute("id"), AlignOf(element));

        /// <summary>An image given as Base64 content.</summary>
        public static ImageElement ParseImageElement(this XElement element) =>
            new ImageElement(element.Value.Trim(), AlignOf(element), (string)element.Attribute(ResizeMode));

        /// <summary>The image as markup, the form <see cref="ParseImageElement"/> reads.</summary>
        public static XElement ToXElement(this ImageElement image) =>
            new XElement(TagImage.Instance.Name,
                new XAttribute(Align, image.Align ?? TagAttributes.LEFT),
                image.ResizeMode == null ? null : new XAttribute(ResizeMode, image.ResizeMode),
                image.ImageAsBase64);

        private static bool Flag(XElement element, string name) => (bool?)element.Attribute(name) ?? false;

        private static string AlignOf(XElement element) => (string)element.Attribute(Align) ?? TagAttributes.LEFT;
    }
}
