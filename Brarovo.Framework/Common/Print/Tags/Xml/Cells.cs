namespace Brarovo.Framework.Common.Print.Tags.Xml
{
    /// <summary>The cells of a table, filled into the columns row by row.</summary>
    public class Cells : TagElement
    {
        public Cells(params object[] content)
            : base("cells", content)
        {
        }
    }
}
