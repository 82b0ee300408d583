using Brarovo.Framework.Common.Print.Tags;

namespace Brarovo.Framework.Common.Print.VirtualTape.Fonts
{
    /// <summary>
    /// The three text fonts of a device (f0 normal, f1 larger, f2 the largest), and whether it
    /// prints barcodes, QR codes and logos. The pack holds its own copies of the fonts it is given.
    /// </summary>
    public sealed class FontPack
    {
        public FontPack(Font font0, Font font1, Font font2)
        {
            Font0 = Copy(font0, TagFont.F0.Name);
            Font1 = Copy(font1, TagFont.F1.Name);
            Font2 = Copy(font2, TagFont.F2.Name);
        }

        public Font Font0 { get; }

        public Font Font1 { get; }

        public Font Font2 { get; }

        public BarCodeFont BarCode { get; set; }

        public LogoFont Logo { get; set; }

        public QRCodeFont QRCode { get; set; }

        /// <summary>A pack with one width for all three fonts, barcodes, QR codes and logos.</summary>
        public static FontPack CreateFullFontPack(int width) => CreateFullFontPack(width, width, width);

        /// <summary>A pack with the given widths of f0, f1 and f2, barcodes, QR codes and logos.</summary>
        public static FontPack CreateFullFontPack(int width0, int width1, int width2) =>
            new FontPack(new Font { Width = width0 }, new Font { Width = width1 }, new Font { Width = width2 })
            {
                BarCode = new BarCodeFont(),
                QRCode = new QRCodeFont(),
                Logo = new LogoFont()
            };

        /// <summary>The font of a tag (f0, f1, f2); null for any other tag.</summary>
        public Font GetFont(string tag) =>
            tag == Font0.Id ? Font0 : tag == Font1.Id ? Font1 : tag == Font2.Id ? Font2 : null;

        private static Font Copy(Font font, string id) => new Font { Id = id, Width = font.Width };
    }
}
