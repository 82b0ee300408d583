namespace Brarovo.Framework.Common.Print.Tags.Xml
{
    /// <summary>A table: its Columns, then its Cells, filled row by row.</summary>
    public class Table : TagElement
    {
        public Table(params object[] content)
            : base("table", content)
        {
        }
    }
}
