namespace Brarovo.Framework.Common.Print.VirtualTape.ParsedElements
{
    /// <summary>A run of text of the virtual tape in one font (f0, f1, f2) and style.</summary>
    public sealed class TextElement
    {
        public TextElement(string fontId, string text, bool isBold = false, bool isItalic = false, bool isUnderline = false, bool isReverse = false)
        {
            FontId = fontId;
            Text = text;
            IsBold = isBold;
            IsItalic = isItalic;
            IsUnderline = isUnderline;
            IsReverse = isReverse;
        }

        public string FontId { get; }

        public string Text { get; }

        public bool IsBold { get; }

        public bool IsItalic { get; }

        public bool IsUnderline { get; }

        /// <summary>White text on black.</summary>
        public bool IsReverse { get; }
    }
}
