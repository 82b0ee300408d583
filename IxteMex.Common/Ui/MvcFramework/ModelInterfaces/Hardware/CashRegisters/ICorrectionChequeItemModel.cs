/*
 * Describes one line of a correction cheque. It exposes a read-only product and a settable
 * commodity mark, identifier codes, name, amount, price and tax category. Read-only flags say
 * whether amount and mark can be edited, whether the product can carry a mark and whether a code
 * counter is shown. A settable scanned-code count and a settable skip flag follow the mark
 * scanning on this line.
 */
using System.Collections.Generic;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CashRegisters
{
    public interface ICorrectionChequeItemModel
    {
        IProductModel Product { get; }

        ICommodityMarkInfo CommodityMark { get; set; }

        /// <summary>
        /// The outer list is settable and mutable, while each inner list of identifier codes is
        /// read-only, so codes are replaced as whole groups.
        /// </summary>
        IList<IReadOnlyList<OrderItemIdentifierCode>> Codes { get; set; }

        string ProductFullName { get; set; }

        decimal Amount { get; set; }

        decimal Price { get; set; }

        /// <summary>
        /// Wrapped in Maybe, so the type itself carries whether a tax category is present.
        /// </summary>
        Maybe<ITaxCategory> TaxCategory { get; set; }

        bool ShowCodesCounter { get; }

        /// <summary>
        /// Settable on its own rather than worked out from Codes, so whoever updates the codes also
        /// has to keep this count in step.
        /// </summary>
        int ScannedCodesCount { get; set; }

        bool CanEditAmount { get; }

        bool CanEditMark { get; }

        bool ProductCanHaveMark { get; }

        /// <summary>
        /// Settable flag that goes with the read-only mark flags above it.
        /// </summary>
        bool IsCommodityMarkScanningSkipped { get; set; }
    }
}
