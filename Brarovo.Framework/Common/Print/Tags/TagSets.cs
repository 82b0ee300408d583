using System.Collections.Generic;

namespace Brarovo.Framework.Common.Print.Tags
{
    /// <summary>The tags a device understands; a tape prints the content of any other tag as plain text.</summary>
    public sealed class TagSets
    {
        /// <summary>Every tag of the markup.</summary>
        public static readonly TagSets Full = new TagSets(
            "doc", "f0", "f1", "f2", "np", "br", "hr", "left", "center", "right", "justify", "split", "line", "fill",
            "pair", "table", "columns", "column", "cells", "cell", "tr",
            "barcode", "qrcode", "logo", "image", "pagecut", "pulse", "html");

        private readonly HashSet<string> tags;

        private TagSets(params string[] tags)
        {
            this.tags = new HashSet<string>(tags);
        }

        public bool Contains(string tag) => tags.Contains(tag);
    }
}
