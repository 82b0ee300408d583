namespace Brarovo.Framework.Common.Print.Tags
{
    /// <summary>A picture given as base64 image data.</summary>
    public sealed class TagImage : TagBase
    {
        public static readonly TagImage Instance = new TagImage();

        /// <summary>The picture is scaled down to the width of the page.</summary>
        public const string ResizeModeFit = "fit";

        /// <summary>The picture keeps its size and is cut at the page edges, the page margins not counted.</summary>
        public const string ResizeModeClipIgnoreMargins = "clipIgnoreMargins";

        private TagImage()
            : base("image")
        {
        }
    }
}
