namespace Brarovo.Framework.Common.Print.Tags.Xml
{
    /// <summary>Content aligned to the left.</summary>
    public class Left : TagElement
    {
        public Left(params object[] content)
            : base("left", content)
        {
        }
    }
}
