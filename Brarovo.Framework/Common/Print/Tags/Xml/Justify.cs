namespace Brarovo.Framework.Common.Print.Tags.Xml
{
    /// <summary>Content spread over the full width.</summary>
    public class Justify : TagElement
    {
        public Justify(params object[] content)
            : base("justify", content)
        {
        }
    }
}
