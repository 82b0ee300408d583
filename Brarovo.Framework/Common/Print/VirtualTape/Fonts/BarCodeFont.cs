namespace Brarovo.Framework.Common.Print.VirtualTape.Fonts
{
    /// <summary>Marks a font pack whose device prints barcodes.</summary>
    public sealed class BarCodeFont
    {
    }
}
