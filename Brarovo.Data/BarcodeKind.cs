/*
 * Lists barcode kinds; UNKNOWN comes first, so it is the enum's default, 0.
 */
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;

namespace Brarovo.Data {
    [DataClassAttribute("BarcodeKind")]
    public enum BarcodeKind {
        UNKNOWN,
        GTIN,
        NTIN,
    }
}
