using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;

namespace IxteMex.Controllers
{
    /// <summary>
    /// Показ технологических карт продуктов.
    /// </summary>
    public interface IProductAssemblyChartOperationsController
    {
        /// <summary>
        /// Показывает технологическую карту продукта указанного размера; false, если она не показана.
        /// </summary>
        bool ShowAssemblyChartFor(IProduct product, IProductSize size);

        /// <summary>
        /// Показывает технологическую карту составной позиции из двух продуктов.
        /// </summary>
        bool ShowAssemblyChartForCompoundItem(IProduct primaryProduct, IProduct secondaryProduct, IProductSize size);

        /// <summary>
        /// Предлагает выбрать продукт и показывает его технологическую карту.
        /// </summary>
        void SelectProductAndShowAsemblyChart(IProductPriceProvider productPriceProvider);
    }
}
