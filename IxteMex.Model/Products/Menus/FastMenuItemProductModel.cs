using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;

namespace IxteMex.Model.Products.Menus
{
    /// <summary>
    /// Fast menu cell that adds a product.
    /// </summary>
    internal sealed class FastMenuItemProductModel : FastMenuItemModelBase, IFastMenuItemProductModel
    {
        public FastMenuItemProductModel(IProductModel product, int columnIndex, int rowIndex)
            : base(product, columnIndex, rowIndex)
        {
            Product = product;
        }

        public IProductModel Product { get; }
    }
}
