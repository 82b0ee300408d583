using Brarovo.Framework.Common.Print.Image;
using Brarovo.Framework.Common.Print.VirtualTape.ParsedElements;

namespace Brarovo.Framework.Common.Print.VirtualTape.Drivers
{
    /// <summary>Measures and draws the barcodes, QR codes and pictures of the virtual tape for the drivers.</summary>
    public interface IImageHelper
    {
        /// <summary>The size of an EAN-13 barcode of 113 modules of the given width.</summary>
        ElementMetrics CalcEan13BarcodeSize(BarcodeElement barcodeElement, int moduleWidth = 3);

        /// <summary>As <see cref="CalcEan13BarcodeSize"/>, with the line of digits under it when the element asks for it.</summary>
        ElementMetrics CalcEan13BarcodeSizeWithHri(BarcodeElement barcodeElement, int font0Height, int moduleWidth = 3);

        ElementMetrics CalcQrCodeSize(QrCodeElement qrCodeElement, byte moduleSize);

        ElementMetrics CalcQrCodeSizeWithMargins(QrCodeElement qrCodeElement, byte moduleSize, int marginInModules);

        /// <summary>The barcode drawn, aligned in <paramref name="destWidth"/> when given.</summary>
        MonoImage CreateBarcodeImageFromElement(BarcodeElement barcodeElement, int? destWidth, int moduleWidth);

        /// <summary>The picture drawn in black and white to fit the content area.</summary>
        MonoImage CreateImageFromElement(ImageElement imageElement, (int Width, int? Height) contentAreaSize, bool addLeftWhitespace = false);

        /// <summary>A test picture: a rectangle of the given size with its size written in it.</summary>
        ImageElement CreateLabeledRectangleImageElement(int width, int height, int marginTop);

        MonoImage CreateQrCodeFromElement(QrCodeElement qrCodeElement, int size, int margin = 0, int? destWidth = null);

        RasterImageInfo GetImageInfo(byte[] imageBytes, int maxColorChannelDelta, int blackBrightnessThreshold, int whiteBrightnessThreshold);

        /// <summary>The dots of the image, row by row, eight a byte.</summary>
        (byte[] Image, int BytesPerRow) ImageToByteArray(MonoImage image, bool invertColors = false);
    }
}
