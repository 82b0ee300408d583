using System.Xml.Linq;
using Brarovo.CashServer.Services.Extensions;
using Xunit;

namespace Brarovo.Tests.CashServerServices
{
    public class XmlStringHelperTests
    {
        [Fact]
        public void NumericReferencesAreExpandedAndInvalidCharactersEscapedAtAnyDepth()
        {
            var element = new XElement("root", "A&#x42;&#67;",
                new XElement("inner", "x&#1;y", new XAttribute("a", "&#1;")));

            element.EscapeInvalidXmlCharacters();

            Assert.Equal("ABC", ((XText)element.FirstNode).Value);
            var inner = element.Element("inner");
            Assert.Equal("x\\u0001y", inner.Value);
            Assert.Equal("&#1;", inner.Attribute("a").Value);
        }

        [Fact]
        public void AnEmojiIsKept()
        {
            var element = new XElement("root", "Tea \U0001F375");

            element.EscapeInvalidXmlCharacters();

            Assert.Equal("Tea \U0001F375", element.Value);
        }
    }
}
