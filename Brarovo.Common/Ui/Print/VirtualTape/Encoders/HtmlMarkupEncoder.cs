/*
 * Turns a receipt markup tree into one HTML page for an on-screen tape preview. ToHtml walks the
 * document's top-level elements in order and dispatches each one by tag name to a writer. Each
 * writer appends an HTML fragment to a shared buffer. Barcodes, QR codes and images are rendered
 * to monochrome images and embedded as base64 PNGs. Embedded HTML is loaded into numbered iframes
 * by script. The finished body replaces the @@Body@@ marker in the template given to the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml.Linq;
using Brarovo.Common;
using Brarovo.Common.Ui.Helpers;
using Brarovo.Framework.Common.Print.Image;
using Brarovo.Framework.Common.Print.Tags;
using Brarovo.Framework.Common.Print.VirtualTape.Encoders;
using Brarovo.Framework.Common.Print.VirtualTape.ParsedElements;
using Brarovo.Framework.Properties;

namespace Brarovo.Common.Ui.Print.VirtualTape.Encoders {
    public class HtmlMarkupEncoder {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private string htmlTemplate;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private int font0Width;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private int widthInDots;
        /// <summary>
        /// Reused across calls and cleared at the start of each ToHtml, so one instance must not
        /// run two conversions at once.
        /// </summary>
        private readonly StringBuilder buffer;
        /// <summary>
        /// Numbers the iframes so their ids are unique within one page. It is reset per document,
        /// so ids restart at html-frame-1.
        /// </summary>
        private int htmlContainerCounter;

        private const string TextContainerTemplate = "    <p class=\"{0}\">{1}</p>\r\n";

        private const string ImageContainerTemplate =
                "    <div class=\"image-container align-{0}\">\r\n" +
                "        <img src=\"data:image/png;base64,{1}\" width=\"{2}\" height=\"{3}\" />\r\n" +
                "    </div>\r\n";

        private const string PagecutContainerTemplate = "    <div class=\"f0-container\">{0}</div>\r\n";

        private const string HtmlContainerTemplate =
            "    <div class=\"html-container\">\r\n" +
            "        <iframe id=\"html-frame-{0}\" class=\"embedded-html\" frameborder=\"0\"></iframe>\r\n" +
            "        <script type=\"text/javascript\">\r\n" +
            "            loadIframeContent('html-frame-{0}', '{1}');\r\n" +
            "        </script>\r\n" +
            "    </div>\r\n";

        /// <summary>
        /// Fractions of the paper width in dots for each QR size name. With a 384-dot width,
        /// "normal" gives (int)(384 * .45) = 172 dots. A size name missing from this table throws
        /// KeyNotFoundException in WriteQrcode.
        /// </summary>
        private static readonly Dictionary<string, double> QrSizes = new Dictionary<string, double>() {
            { "tiny", .25 },
            { "small", .35 },
            { "normal", .45 },
            { "large", .55 },
            { "extralarge", .7 }
        };

        public HtmlMarkupEncoder(string htmlTemplate, int font0Width, int widthInDots) {
            this.htmlTemplate = htmlTemplate;
            this.font0Width = font0Width;
            this.widthInDots = widthInDots;
            this.buffer = new StringBuilder();
        }

        public string ToHtml(XElement document) {
            this.buffer.Clear();

            this.htmlContainerCounter = 0;

            // Only direct children are visited. Elements whose tag matches none of the branches
            // are skipped silently.
            var elements = document.Elements();
            foreach (var element in elements) {
                var name = element.Name.LocalName;

                if (name == TagHtml.Instance.Name) {
                    WriteHtmlContent(element);
                } else if (name == TagFont.F0.Name || name == TagFont.F1.Name || name == TagFont.F2.Name) {
                    WriteText(element);
                } else if (name == TagBarCode.Instance.Name) {
                    WriteBarcode(element);
                } else if (name == TagQRCode.Instance.Name) {
                    WriteQrcode(element);
                } else if (name == TagImage.Instance.Name) {
                    WriteImage(element);
                } else if (name == TagPagecut.Instance.Name) {
                    WritePagecut();
                }
            }

            // The template must contain @@Body@@ exactly. Otherwise the template is returned
            // unchanged and the content is lost.
            return this.htmlTemplate.Replace("@@Body@@", this.buffer.ToString());
        }

        /// <summary>
        /// Wraps plain text in a single F0 font element inside a doc element, so it renders like
        /// ordinary font-0 text.
        /// </summary>
        public string ToHtml(string text) {
            var doc = new XElement(
                TagDoc.Instance.Name,
                new XElement(TagFont.F0.Name, text)
            );

            return ToHtml(doc);
        }

        private void WriteHtmlContent(XElement element) {
            // Only a CDATA first child is used. Anything else writes nothing and leaves the
            // counter unchanged, so the ids stay consecutive.
            var cData = element.FirstNode as XCData;
            if (cData == null) return;

            this.htmlContainerCounter++;
            var container = this.htmlContainerCounter;

            // The encoded content is placed inside the single-quoted JavaScript argument of
            // loadIframeContent. The generated script calls that function, so the page must define
            // it.
            var content = EscapeJavaScriptString(cData.Value);

            this.buffer.AppendFormat(HtmlContainerTemplate, container, content);
        }

        private void WriteText(XElement element) {
            this.WriteText(MarkupHelper.ParseTextElement(element));
        }

        private void WriteText(TextElement textElement) {
            var classes = new List<string>() { textElement.FontId + "-container" };
            if (textElement.IsItalic) classes.Add("italic");
            // F2 text is always rendered bold, even when the element does not ask for bold.
            if (textElement.IsBold || textElement.FontId == TagFont.F2.Name) classes.Add("bold");
            if (textElement.IsUnderline) classes.Add("underline");
            if (textElement.IsReverse) classes.Add("reverse");

            this.buffer.AppendFormat(TextContainerTemplate, string.Join(" ", classes), EscapeSpecialChars(textElement.Text));
        }

        private void WriteBarcode(XElement element) {
            var barcodeElement = MarkupHelper.ParseBarcodeElement(element, 0.25);
            var image = ImageHelper.CreateBarcodeImageFromElement(barcodeElement, null, 2);
            AppendImage(image, barcodeElement.Align);
        }

        private void WriteQrcode(XElement element) {
            var qrcodeElement = MarkupHelper.ParseQrCodeElement(element);
            var image = ImageHelper.CreateQrCodeFromElement(
                qrcodeElement,
                (int)(widthInDots * QrSizes[qrcodeElement.Size])
            );
            AppendImage(image, qrcodeElement.Align);
        }

        private void WriteImage(XElement element) {
            var imageElement = MarkupHelper.ParseImageElement(element);
            var image = ImageHelper.CreateImageFromElement(imageElement, (widthInDots, null));
            AppendImage(image, imageElement.Align);
        }

        private void AppendImage(MonoImage image, string align) {
            // Copies the monochrome image pixel by pixel into a bitmap, using black for set dots
            // and white for all others.
            using (var bitmap = new Bitmap(image.Width, image.Height)) {
                for (int y = 0; y < image.Height; ++y) {
                    for (int x = 0; x < image.Width; ++x) {
                        bitmap.SetPixel(x, y, image.IsBlackAt(x, y) ? Color.Black : Color.White);
                    }
                }

                string imageBase64;
                using (var ms = new MemoryStream()) {
                    bitmap.Save(ms, ImageFormat.Png);
                    imageBase64 = Convert.ToBase64String(ms.ToArray());
                }

                // Width and height attributes come from the image's own size, so the browser shows
                // one pixel per dot.
                this.buffer.AppendFormat(ImageContainerTemplate, align, imageBase64, image.Width, image.Height);
            }
        }

        private void WritePagecut() {
            // Вычисляем ширину в START-фонтах, такую, чтобы символ ножниц оказался посередине
            int width = (font0Width + Resources.PaperCutText.Length) / 2;

            string paperCutText = Resources.PaperCutText.PadLeft(width);

            this.buffer.AppendFormat(PagecutContainerTemplate, EscapeSpecialChars(paperCutText));
        }

        /// <summary>
        /// &amp; is replaced first, so the entities added by later replacements are not escaped
        /// again. Spaces become &amp;nbsp; so that runs of spaces and the pagecut padding keep
        /// their width. The &lt;br&gt; tags are inserted after &lt; has already been escaped, so
        /// they stay as real line breaks.
        /// </summary>
        private static string EscapeSpecialChars(string text) {
            return text
                .Replace("&", "&amp;")
                .Replace("<", "&lt;")
                .Replace(">", "&gt;")
                .Replace("\"", "&quot;")
                .Replace("'", "&#39;")
                .Replace(" ", "&nbsp;")
                .Replace("\n", "<br>")
                ;
        }

        private static string EscapeJavaScriptString(string text) {
            if (string.IsNullOrWhiteSpace(text)) return "\"\"";

            // The check ignores leading whitespace and letter case. Content without a matching
            // DOCTYPE gets an HTML5 DOCTYPE line prepended.
            var trimmedText = text.TrimStart();
            var htmlSignatureFound = Regex.IsMatch(trimmedText, @"^<!DOCTYPE\s+html>", RegexOptions.IgnoreCase);

            if (!htmlSignatureFound) {
                text = "<!DOCTYPE html>\n" + text;
            }

            // JavaScriptStringEncode escapes quotes, backslashes and control characters. This lets
            // the markup sit inside the quoted script argument.
            return HttpUtility.JavaScriptStringEncode(text);
        }
    }
}
