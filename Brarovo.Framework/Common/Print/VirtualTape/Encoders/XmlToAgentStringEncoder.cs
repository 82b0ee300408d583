using System;
using System.Linq;
using System.Xml.Linq;

namespace Brarovo.Framework.Common.Print.VirtualTape.Encoders
{
    /// <summary>
    /// Turns print markup into the string a front agent prints: one line for each element that holds
    /// text (a tape line, or a font block of markup not laid out yet), in document order.
    /// </summary>
    public sealed class XmlToAgentStringEncoder
    {
        /// <summary>
        /// Encodes <paramref name="document"/> (none gives an empty string). With
        /// <paramref name="textOnly"/> (a register that prints only Unicode strings) the elements with
        /// no text (cuts, barcodes, QR codes, logos, images) are left out; otherwise each stands on a
        /// line of its own as its markup, for the agent to handle.
        /// </summary>
        public string Encode(XElement document, bool textOnly = false)
        {
            if (document == null)
                return string.Empty;
            var lines = document.DescendantsAndSelf()
                .Where(element => element.Nodes().OfType<XText>().Any() || (!element.HasElements && !textOnly && element != document))
                .Select(element => element.Nodes().OfType<XText>().Any()
                    ? string.Concat(element.Nodes().OfType<XText>().Select(text => text.Value))
                    : element.ToString(SaveOptions.DisableFormatting));
            return string.Join(Environment.NewLine, lines);
        }
    }
}
