namespace Brarovo.Framework.Common.Print.Tags
{
    /// <summary>The root element of a tape document.</summary>
    public sealed class TagDoc : TagBase
    {
        public static readonly TagDoc Instance = new TagDoc();

        private TagDoc()
            : base("doc")
        {
        }
    }
}
