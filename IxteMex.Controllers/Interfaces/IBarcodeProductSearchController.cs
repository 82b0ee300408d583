/*
 * Defines, as bit flags, the barcode kinds a product search may cover, and a disposable controller
 * that holds the active scope and a delegate supplying the products to search.
 */
using System;
using System.Collections.Generic;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;

namespace IxteMex.Controllers.Interfaces
{
    [Flags]
    public enum BarcodeProductSearchScope
    {
        None = 0,
        Ean13 = 1 << 0,
        Pdf417 = 1 << 1,
        DataMatrix = 1 << 2,
        Arbitrary = 1 << 3,
        TobaccoMark = 1 << 4,
        UkraineMark = 1 << 5,
        BelarusMark = 1 << 6,
        Ean8 = 1 << 7,

        /// <summary>
        /// Each combination ORs single-bit members, so for example Product = 1 | 8 | 128 = 137, and
        /// overlapping sets such as Mark and All share bits.
        /// </summary>
        All = Ean13 | Pdf417 | DataMatrix | Arbitrary | TobaccoMark | UkraineMark | BelarusMark | Ean8,
        Product = Ean13 | Arbitrary | Ean8,
        EgaisMark = Pdf417 | DataMatrix,
        CommodityMark = TobaccoMark | UkraineMark | BelarusMark,
        Mark = EgaisMark | CommodityMark,
    }

    public interface IBarcodeProductSearchController : IDisposable
    {
        Func<IEnumerable<IProductModel>> GetFilteredProducts { get; set; }
        BarcodeProductSearchScope SearchScope { get; set; }
    }
}
