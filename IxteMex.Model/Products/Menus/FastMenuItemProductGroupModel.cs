using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;

namespace IxteMex.Model.Products.Menus
{
    /// <summary>
    /// Fast menu cell that opens a product group.
    /// </summary>
    internal sealed class FastMenuItemProductGroupModel : FastMenuItemModelBase, IFastMenuItemProductGroupModel
    {
        public FastMenuItemProductGroupModel(IProductGroupModel productGroup, int columnIndex, int rowIndex)
            : base(productGroup, columnIndex, rowIndex)
        {
            ProductGroup = productGroup;
        }

        public IProductGroupModel ProductGroup { get; }
    }
}
