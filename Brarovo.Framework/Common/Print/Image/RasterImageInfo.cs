namespace Brarovo.Framework.Common.Print.Image
{
    /// <summary>What an image file is: its size in pixels, whether it is black and white, and its MIME type.</summary>
    public sealed class RasterImageInfo
    {
        public RasterImageInfo(int width, int height, bool isMonochrome, string mimeType)
        {
            Width = width;
            Height = height;
            IsMonochrome = isMonochrome;
            MimeType = mimeType;
        }

        public int Width { get; }

        public int Height { get; }

        public bool IsMonochrome { get; }

        public string MimeType { get; }
    }
}
