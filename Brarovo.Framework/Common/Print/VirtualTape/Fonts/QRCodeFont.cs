namespace Brarovo.Framework.Common.Print.VirtualTape.Fonts
{
    /// <summary>Marks a font pack whose device prints QR codes.</summary>
    public sealed class QRCodeFont
    {
    }
}
