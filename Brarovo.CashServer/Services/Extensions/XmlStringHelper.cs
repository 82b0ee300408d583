using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;

namespace Brarovo.CashServer.Services.Extensions
{
	/// <summary>
	/// Cleans text content so that every character left is a valid XML character.
	/// </summary>
	public static class XmlStringHelper
	{
	    /// <summary>
	    /// Заменяет числовые ссылки на символы XML-сущностей в строке, если такие есть.
	    /// </summary>
	    private static string ReplaceXmlNumericCharacterReferences(this string source)
	    {
	        if (string.IsNullOrWhiteSpace(source))
	            return source;

	        // Условия сработают на числовые ссылки вида '&#{NNNN};' и '&#x{XXXX};' -
            // где {NNNN} и {XXXX} - последовательности цифр и букв A-F соответственно,
	        // которые будут заменены рассчитанными байтами.
	        var matches = Regex.Matches(source, "&#(x?)((?<=x)[A-Fa-f0-9]+|[0-9]+);");

	        // Match indexes come from the unmodified string. Each replacement shrinks the string
	        // by match.Length - 1, and delta accumulates that shrinkage to shift later indexes
	        // back. For example, "&#65;" has length 5, so delta grows by 4.
	        var delta = 0;
	        foreach (Match match in matches)
	        {
	            // An "x" after "&#" selects hex parsing; otherwise the digits are parsed as
	            // decimal.
	            var value = (char)int.Parse(match.Groups[2].Value,
	                string.IsNullOrEmpty(match.Groups[1].Value)
	                    ? NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign
	                    : NumberStyles.AllowHexSpecifier |
	                      NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite);

	            source = source.Remove(match.Index - delta, match.Length).Insert(match.Index - delta, value.ToString());
	            delta += match.Length - 1;
	        }

	        return source;
	    }


        /// <summary>
        /// Correct invalid char inside element node
        /// </summary>
        private static string EscapeInvalidXmlCharacters(this string source)
        {
            if (string.IsNullOrWhiteSpace(source))
                return source;

            // References are expanded first so that the characters they stand for also pass
            // through the validity check below.
            source = source.ReplaceXmlNumericCharacterReferences();

            var sb = new StringBuilder();

            for (var i = 0; i < source.Length; i++)
            {
                var c = source[i];
                if (XmlConvert.IsXmlChar(c))
                    sb.Append(c);
                else if (i + 1 < source.Length && XmlConvert.IsXmlSurrogatePair(source[i + 1], c))
                {
                    sb.Append(c).Append(source[i + 1]);
                    i++;
                }
                else
                    sb.Append($"\\u{(int)c:x4}"); // Try to escape invalid symbol
            }

            return sb.ToString();
        }

        public static void EscapeInvalidXmlCharacters(this XElement element)
        {
            if (element == null)
                throw new ArgumentNullException(nameof(element));

            // ToList snapshots the children before any text is changed. Only text nodes and child
            // elements are processed; attributes and other node kinds are left as they are.
            foreach (var node in element.Nodes().ToList())
            {
                if (node is XText text)
                {
                    text.Value = text.Value.EscapeInvalidXmlCharacters();
                }
                else if (node is XElement innerElement)
                {
                    // Recurses into child elements, so nested text at any depth is cleaned.
                    innerElement.EscapeInvalidXmlCharacters();
                }
            }
        }
    }
}
