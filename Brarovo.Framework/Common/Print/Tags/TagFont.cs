namespace Brarovo.Framework.Common.Print.Tags
{
    /// <summary>Text in one of the three printer fonts: f0 normal, f1 larger, f2 the largest.</summary>
    public sealed class TagFont : TagBase
    {
        public static readonly TagFont F0 = new TagFont("f0");
        public static readonly TagFont F1 = new TagFont("f1");
        public static readonly TagFont F2 = new TagFont("f2");

        private TagFont(string name)
            : base(name)
        {
        }

        public static bool IsFontName(string name) => name == F0.Name || name == F1.Name || name == F2.Name;
    }
}
