namespace Brarovo.Framework.Common
{
    /// <summary>Fits a picture given as base64 into a content area and gives the bytes to store or print.</summary>
    public interface IImageResizer
    {
        /// <param name="base64String">The picture.</param>
        /// <param name="align">Alignment in the area ("left", ...; empty for none).</param>
        /// <param name="preserveTransparency">Named so by the callers; ImageHelper takes it as "fit" (scale to the area).</param>
        /// <param name="contentAreaSize">The area; no height keeps the aspect ratio.</param>
        /// <param name="isHighQuality">Named so by the callers; ImageHelper takes it as "add left whitespace when the picture is narrower".</param>
        byte[] ResizeBitmapFromBase64ToByteArray(string base64String, string align, bool preserveTransparency,
            (int Width, int? Height) contentAreaSize, bool isHighQuality);
    }
}
