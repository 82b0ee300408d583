namespace Brarovo.Framework.Common.Print.Tags
{
    /// <summary>Opens the cash drawer.</summary>
    public sealed class TagPulse : TagBase
    {
        public static readonly TagPulse Instance = new TagPulse();

        private TagPulse()
            : base("pulse")
        {
        }
    }
}
