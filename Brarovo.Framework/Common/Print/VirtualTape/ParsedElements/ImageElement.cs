namespace Brarovo.Framework.Common.Print.VirtualTape.ParsedElements
{
    /// <summary>A picture of the virtual tape, given as base64 image data.</summary>
    public sealed class ImageElement
    {
        /// <param name="imageAsBase64">The image file, base64-encoded.</param>
        /// <param name="align">"left", "center" or "right".</param>
        /// <param name="resizeMode">How the image is fitted to the page ("fit" scales it down to the width).</param>
        public ImageElement(string imageAsBase64, string align, string resizeMode)
        {
            ImageAsBase64 = imageAsBase64;
            Align = align;
            ResizeMode = resizeMode;
        }

        public string ImageAsBase64 { get; }

        public string Align { get; }

        public string ResizeMode { get; }
    }
}
