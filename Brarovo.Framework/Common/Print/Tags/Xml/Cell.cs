namespace Brarovo.Framework.Common.Print.Tags.Xml
{
    /// <summary>One cell of a table; a ColSpanAttr makes it span several columns.</summary>
    public class Cell : TagElement
    {
        public Cell(params object[] content)
            : base("cell", content)
        {
        }
    }
}
