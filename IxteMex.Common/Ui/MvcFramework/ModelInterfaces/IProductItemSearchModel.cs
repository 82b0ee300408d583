/*
 * One search hit: the product, its amount as a number and as text, its price, the matched text and
 * the barcode.
 */
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IProductItemSearchModel
    {
        IProductModel Product { get; }
        decimal Amount { get; }
        string AmountString { get; }
        decimal Price { get; }

        string MatchText { get; }
        BarcodeContainer Barcode { get; }
    }
}
