namespace Brarovo.Framework.Common.Print.Tags.Xml
{
    /// <summary>A row of a table.</summary>
    public class Tr : TagElement
    {
        public Tr(params object[] content)
            : base("tr", content)
        {
        }
    }
}
