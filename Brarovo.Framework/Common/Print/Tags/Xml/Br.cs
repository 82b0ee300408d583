namespace Brarovo.Framework.Common.Print.Tags.Xml
{
    /// <summary>A break inside a text block.</summary>
    public class Br : TagElement
    {
        public Br(params object[] content)
            : base("br", content)
        {
        }
    }
}
