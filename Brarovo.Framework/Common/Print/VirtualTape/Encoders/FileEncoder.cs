using System;
using System.Linq;
using System.Xml.Linq;

namespace Brarovo.Framework.Common.Print.VirtualTape.Encoders
{
    /// <summary>Turns a laid-out tape into plain text, as a file printer writes it.</summary>
    public sealed class FileEncoder
    {
        /// <summary>The text of each line of <paramref name="formattedDocument"/>, one line each, whatever its font.</summary>
        public string ToMultilineString(XElement formattedDocument)
        {
            return string.Join(Environment.NewLine, formattedDocument.Elements().Select(line => line.Value));
        }
    }
}
