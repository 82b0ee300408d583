extern alias IxteMexApiV8;
using System.Collections.Generic;

namespace IxteMex.Api.V8.Extensions
{
    using Api = IxteMexApiV8::IxteMex.Api.Data;
    using Data = Brarovo.Data;

    /// <summary>
    /// Расширения для продуктов
    /// </summary>
    internal static class ProductExtensions
    {
        /// <summary>
        /// Словарь, хранящий соотнесения типов продуктов из ядра API в типы из API плагина
        /// </summary>
        private static readonly Dictionary<Data.ProductType, Api.Assortment.ProductType>
            ServerProductTypeToApiProductType = new Dictionary<Data.ProductType, Api.Assortment.ProductType>
            {
                { Data.ProductType.GOODS, Api.Assortment.ProductType.Goods },
                { Data.ProductType.DISH, Api.Assortment.ProductType.Dish },
                { Data.ProductType.PREPARED, Api.Assortment.ProductType.Prepared },
                { Data.ProductType.MODIFIER, Api.Assortment.ProductType.Modifier },
                { Data.ProductType.OUTER, Api.Assortment.ProductType.Outer },
                { Data.ProductType.SERVICE, Api.Assortment.ProductType.Service },
                { Data.ProductType.RATE, Api.Assortment.ProductType.Rate },
                { Data.ProductType.PETROL, Api.Assortment.ProductType.Petrol },
            };

        /// <summary>
        /// Конвертировать тип блюда/продукта
        /// </summary>
        /// <param name="productType">Тип блюда</param>
        /// <param name="product">Блюдо/продукт</param>
        /// <returns>В зависимости от входных параметров, тип блюда в терминах плагинов</returns>
        public static Api.Assortment.ProductType ToApiProductType(this Data.ProductType productType,
            Brarovo.CashServer.Services.Data.IProduct product)
        {
            // Purchase items are always reported as DeliverySupplierItem whatever their product
            // type; otherwise the map is used, and an unmapped type throws KeyNotFoundException.
            return product.IsForPurchase
                ? Api.Assortment.ProductType.DeliverySupplierItem
                : ServerProductTypeToApiProductType[productType];
        }

        /// <summary>
        /// Вычислить, можно ли задать продукту (блюду) открытую цену
        /// </summary>
        /// <param name="product">Продукт (блюдо)</param>
        public static bool CalculateCanSetOpenPrice(this Brarovo.CashServer.Services.Data.IProduct product)
        {
            // Modifiers never get an open price, even when the product's own flag allows one.
            return product.Type != Data.ProductType.MODIFIER && product.CanSetOpenPrice;
        }
    }
}
