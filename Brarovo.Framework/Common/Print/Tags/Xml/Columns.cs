namespace Brarovo.Framework.Common.Print.Tags.Xml
{
    /// <summary>The column definitions of a table.</summary>
    public class Columns : TagElement
    {
        public Columns(params object[] content)
            : base("columns", content)
        {
        }
    }
}
