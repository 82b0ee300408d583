/*
 * Three barcode message box variants: cancel, with barcode, without barcode.
 */
namespace IxteMex.Common.MessageBox {
    public enum BarcodeMessageBoxVariants {
        Cancel,
        WithBarcode,
        WithoutBarcode
    }
}
