using System.Collections.Generic;
using System.Linq;

namespace Brarovo.Framework.Common.Print.Tags
{
    /// <summary>The sets of tags a device understands, by name; a tape prints the content of any other tag as plain text.</summary>
    public static class TagSets
    {
        /// <summary>Every tag of the markup.</summary>
        public static readonly Dictionary<string, ITag> Full = new ITag[]
            {
                TagDoc.Instance, TagFont.F0, TagFont.F1, TagFont.F2, TagBarCode.Instance, TagQRCode.Instance,
                TagLogo.Instance, TagImage.Instance, TagPagecut.Instance, TagPulse.Instance, TagHtml.Instance
            }
            .Concat(new[]
            {
                "np", "br", "hr", "left", "center", "right", "justify", "split", "line", "fill",
                "pair", "table", "columns", "column", "cells", "cell", "tr"
            }.Select(name => (ITag)new LayoutTag(name)))
            .ToDictionary(tag => tag.Name);

        /// <summary>A tag that only shapes the layout of the text (blocks, rules, tables).</summary>
        private sealed class LayoutTag : TagBase
        {
            public LayoutTag(string name)
                : base(name)
            {
            }
        }
    }
}
