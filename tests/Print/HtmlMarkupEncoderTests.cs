using System.Xml.Linq;
using Brarovo.Common.Ui.Print.VirtualTape.Encoders;
using Xunit;

namespace Brarovo.Tests.Print
{
    public class HtmlMarkupEncoderTests
    {
        [Fact]
        public void APreviewStylesTextByItsAttributesAndDrawsCodesAsImages()
        {
            var encoder = new HtmlMarkupEncoder("<body>@@Body@@</body>", 42, 384);
            var html = encoder.ToHtml(XElement.Parse(
                "<doc><f0 bold=\"true\" underline=\"1\">Total</f0><f1>Thanks</f1><qrcode align=\"center\" size=\"small\">https://example.org</qrcode><pagecut/></doc>"));

            Assert.Contains("<p class=\"f0-container bold underline\">Total</p>", html);
            Assert.Contains("<p class=\"f1-container\">Thanks</p>", html);
            Assert.Contains("image-container align-center", html);
            Assert.Contains("data:image/png;base64,", html);
            Assert.Contains("<div class=\"f0-container\">" + string.Concat(System.Linq.Enumerable.Repeat("&nbsp;", 20)) + "\u2702</div>", html);
        }
    }
}
