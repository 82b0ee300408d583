namespace Brarovo.Framework.Common.Print.Tags.Xml
{
    /// <summary>One column of a table; its attributes give alignment, width and formatting.</summary>
    public class Column : TagElement
    {
        public Column(params object[] content)
            : base("column", content)
        {
        }
    }
}
