using IxteMex.Common.MVCFramework.ModelInterfaces.Products.Catalog;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Products.Menus
{
    /// <summary>
    /// Комплексный поставщик цен и фильтров по продуктам.
    /// </summary>
    public interface IProductPriceAndFilterProvider
    {
        /// <summary>
        /// Фильтр по продуктам.
        /// </summary>
        IProductTreeFilter Filter { get; }

        /// <summary>
        /// Поставщик цен на продукты.
        /// </summary>
        IProductPriceProvider ProductPriceProvider { get; }
    }
}
