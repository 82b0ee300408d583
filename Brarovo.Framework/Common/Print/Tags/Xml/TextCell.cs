namespace Brarovo.Framework.Common.Print.Tags.Xml
{
    /// <summary>A cell holding one text.</summary>
    public class TextCell : Cell
    {
        public TextCell(string text)
            : base(text)
        {
        }
    }
}
