/*
 * Maps the data-layer PrintKitchenBarcodeType onto the print-template wrapper type of the same
 * name, matching the three known values with Equals.
 */
using System;
using Brarovo.Common.Localization;
using Brarovo.Data;
using TemplatePrintKitchenBarcodeType = IxteMex.PrintTemplates.RmsEntityWrappers.PrintKitchenBarcodeType;

namespace Brarovo.CashServer.Services.Extensions
{
    public static class PrintKitchenBarcodeTypeExtensions
    {
        public static TemplatePrintKitchenBarcodeType Convert(this PrintKitchenBarcodeType type)
        {
            if (type.Equals(PrintKitchenBarcodeType.NEVER))
                return TemplatePrintKitchenBarcodeType.Never;

            if (type.Equals(PrintKitchenBarcodeType.PER_DISH))
                return TemplatePrintKitchenBarcodeType.PerDish;

            if (type.Equals(PrintKitchenBarcodeType.PER_CHEQUE))
                return TemplatePrintKitchenBarcodeType.PerCheque;

            // Any other value throws, and the message reports both its raw _Value and its
            // localized name.
            throw new ArgumentOutOfRangeException(nameof(type), type, $"Unsupported kitchen barcode printing type {type._Value} ({type.GetLocalName()})");
        }
    }
}
