namespace Brarovo.Framework.Common.Print.Tags
{
    /// <summary>An HTML fragment (shown on screen, not printed by a driver).</summary>
    public sealed class TagHtml : TagBase
    {
        public static readonly TagHtml Instance = new TagHtml();

        private TagHtml()
            : base("html")
        {
        }
    }
}
