/*
 * Product leaf of the product tree, wrapping the base product with cooking place type, stop-list
 * and allergen flags, remaining amount, batch expiry info and a settable menu price.
 */
using System;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Products
{
  public interface IProductModel: IProductTreeNodeModel
    {
        IProduct BaseProduct { get; }

        ICookingPlaceType CookingPlaceType { get; }

        bool IsInStopList { get; }

        bool HasAllergenGroups { get; }
 
        decimal RemainingAmount { get; }

        string StockBatchesExpirationInfo { get; }

        TimeSpan? StockBatchesExpirationTime { get; }

        decimal MenuPrice { get; set; }

        string KitchenName { get; }        
    }
}
