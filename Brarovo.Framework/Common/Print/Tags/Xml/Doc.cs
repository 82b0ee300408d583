namespace Brarovo.Framework.Common.Print.Tags.Xml
{
    /// <summary>The root of a printed document.</summary>
    public class Doc : TagElement
    {
        public Doc(params object[] content)
            : base("doc", content)
        {
        }
    }
}
