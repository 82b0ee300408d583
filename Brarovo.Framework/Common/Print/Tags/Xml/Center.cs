namespace Brarovo.Framework.Common.Print.Tags.Xml
{
    /// <summary>Content centred.</summary>
    public class Center : TagElement
    {
        public Center(params object[] content)
            : base("center", content)
        {
        }
    }
}
