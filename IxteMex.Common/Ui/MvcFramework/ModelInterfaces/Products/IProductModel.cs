/*
 * Product node of the tree. It exposes the base product, cooking place type, stop-list and
 * allergen flags, a settable menu price, kitchen name, remaining amount, and stock batch
 * expiration text and time.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products
{
    public interface IProductModel : IProductTreeNodeModel
    {
        IProduct BaseProduct { get; }
        ICookingPlaceType CookingPlaceType { get; }
        Boolean IsInStopList { get; }
        Boolean HasAllergenGroups { get; }
        Decimal MenuPrice { get; set; }
        String KitchenName { get; }
        Decimal RemainingAmount { get; }
        String StockBatchesExpirationInfo { get; }
        TimeSpan? StockBatchesExpirationTime { get; }
    }
}
