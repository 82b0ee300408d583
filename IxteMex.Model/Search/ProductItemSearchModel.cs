/*
 * Describes one product found by a search and its fixed values: the product, the matched text, the
 * amount, the barcode and the price, all set once in the constructor. It builds display text for
 * the amount from a localized format and the product's measuring unit. The debugger display and
 * the action log both use the same short text.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using IxteMex.Localization.Resources;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;

namespace IxteMex.Model.Search
{
    [SuppressMessage("ReSharper", "ObsoleteMemberObsolete")]
    [DebuggerDisplay("{ToActionLogString()}")]
    [Obsolete("Использовать только до введения AllProductsModel. После удалить")]
    internal sealed class ProductItemSearchModel : IProductItemSearchModel, IActionLogDisplayable
    {
        public IProductModel Product { get; }

        public decimal Amount { get; }

        public BarcodeContainer Barcode { get; }

        public decimal Price { get; }

        /// <summary>
        /// Built again on each read from the amount and the measuring unit name of
        /// Product.BaseProduct.
        /// </summary>
        public string AmountString => String.Format(CommonUILocalResources.AmountFormatWithMeasure, Amount, Product.BaseProduct.MeasuringUnit.Name);

        public string MatchText { get; }

        /// <summary>
        /// Each argument is stored exactly as given, with no checks.
        /// </summary>
        public ProductItemSearchModel(IProductModel product, string matchText, decimal amount, BarcodeContainer barcode, decimal price)
        {
            Product    = product;
            MatchText  = matchText;
            Amount     = amount;
            Barcode    = barcode;
            Price      = price;
        }

        /// <summary>
        /// Wraps the product name in quotation marks and adds the formatted amount.
        /// </summary>
        public string ToActionLogString() => "“" + Product.Name + "”, amount=" + AmountString;
    }
}
