namespace Brarovo.Framework.Common.Print.Tags
{
    /// <summary>Cuts the paper.</summary>
    public sealed class TagPagecut : TagBase
    {
        public static readonly TagPagecut Instance = new TagPagecut();

        private TagPagecut()
            : base("pagecut")
        {
        }
    }
}
