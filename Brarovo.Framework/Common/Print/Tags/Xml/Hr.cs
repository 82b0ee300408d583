namespace Brarovo.Framework.Common.Print.Tags.Xml
{
    /// <summary>A horizontal rule across the tape.</summary>
    public class Hr : TagElement
    {
        public Hr(params object[] content)
            : base("hr", content)
        {
        }
    }
}
