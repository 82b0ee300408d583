using IxteMex.Common.MessageBox;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    /// <summary>
    /// The message box asking to scan or enter a barcode; it closes with the chosen variant and the
    /// barcode (device) text.
    /// </summary>
    public interface IBarcodeMessageBoxModel : IMessageBoxModel<(BarcodeMessageBoxVariants variant, string device)>
    {
    }
}
