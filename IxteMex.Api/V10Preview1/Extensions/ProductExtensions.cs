/*
 * Converts server product data into API shapes. ToApiProductType maps a server product type
 * through a fixed table, with purchase products handled separately. CalculateCanSetOpenPrice
 * refines the product's open price flag. ToApiFoodValue copies nutrition values and their
 * components into an API transfer object.
 */
extern alias IxteMexApiV10Preview1;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using ProductType = Brarovo.Data.ProductType;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    internal static class ProductExtensions
    {
        /// <summary>
        /// The table is built once in the static constructor and only read afterwards.
        /// </summary>
        private static readonly Dictionary<ProductType, IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.ProductType> ServerProductTypeToApiProductType;

        static ProductExtensions()
        {
            // Holds eight server types. Any other type reaching ToApiProductType for a
            // non-purchase product throws KeyNotFoundException.
            ServerProductTypeToApiProductType = new Dictionary<ProductType, IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.ProductType>
            {
                { ProductType.GOODS, IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.ProductType.Goods },
                { ProductType.DISH, IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.ProductType.Dish },
                { ProductType.PREPARED, IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.ProductType.Semifinished },
                { ProductType.MODIFIER, IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.ProductType.Modifier },
                { ProductType.OUTER, IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.ProductType.ExternalMenuItem },
                { ProductType.SERVICE, IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.ProductType.Service },
                { ProductType.RATE, IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.ProductType.Rate },
                { ProductType.PETROL, IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.ProductType.Fuel }
            };
        }

        /// <summary>
        /// Purchase products always map to Package whatever their type. Otherwise the
        /// type must be in the table, or KeyNotFoundException is thrown. product must not be null.
        /// </summary>
        public static IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.ProductType ToApiProductType(this ProductType productType, IProduct product)
        {
            return !product.IsForPurchase
                ? ServerProductTypeToApiProductType[productType]
                : IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.ProductType.Package;
        }

        public static bool CalculateCanSetOpenPrice(this IProduct product)
        {
            // Modifiers never allow an open price, whatever their own flag says.
            return product.Type != ProductType.MODIFIER && product.CanSetOpenPrice;
        }

        public static IxteMexApiV10Preview1::IxteMex.Api.Data.DataTransferObjects.FoodValue ToApiFoodValue(this FoodValue foodValue)
        {
            if (foodValue == null)
            {
                // A missing food value maps to null rather than to an object with empty fields.
                return null;
            }

            var apiValue = new IxteMexApiV10Preview1::IxteMex.Api.Data.DataTransferObjects.FoodValue
            {
                // Fat, protein and carbohydrate come from accessor methods, while caloricity is
                // read as a property.
                Fat = foodValue.GetFat(),
                Protein = foodValue.GetProtein(),
                Carbohydrate = foodValue.GetCarbohydrate(),
                Caloricity = foodValue.Caloricity,
                Components = foodValue.Components?.Select(x => new IxteMexApiV10Preview1::IxteMex.Api.Data.DataTransferObjects.FoodValueComponent
                {
                    // A null component list stays null through ?.; otherwise each component is
                    // copied into a new list.
                    NutritionComponentId = x.NutritionComponentId,
                    Amount = x.Amount,
                    Priority = x.Priority
                }).ToList()
            };

            return apiValue;
        }
    }
}
