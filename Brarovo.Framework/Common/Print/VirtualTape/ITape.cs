using System.Collections.Generic;
using System.Xml.Linq;
using Brarovo.Framework.Common.Print.Tags;
using Brarovo.Framework.Common.Print.VirtualTape.Fonts;

namespace Brarovo.Framework.Common.Print.VirtualTape
{
    /// <summary>A paper tape of fixed-width text lines that markup is printed on.</summary>
    public interface ITape
    {
        FontPack Fonts { get; }

        /// <summary>Lays the markup out into lines and records them on the tape.</summary>
        void Print(XNode markup, IReadOnlyDictionary<string, ITag> tags);

        /// <summary>
        /// The recorded lines, each an element named after its font (f0, f1, f2) holding the line's
        /// text, under one root; the tape is empty afterwards.
        /// </summary>
        XElement Format();
    }
}
