namespace Brarovo.Framework.Common.Print.Tags
{
    /// <summary>A logo stored in the printer, by its number.</summary>
    public sealed class TagLogo : TagBase
    {
        public static readonly TagLogo Instance = new TagLogo();

        private TagLogo()
            : base("logo")
        {
        }
    }
}
