/*
 * Lookups over the product menu: tree nodes, groups and products by id or entity, with separate
 * variants that return only items not marked deleted. It also creates loyalty action menus and
 * combo menus from a price provider and an optional client price category.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.LoyaltyActionsMenu;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products
{
    public interface IAllProductsModel
    {
        IProductTreeNodeModel GetNotDeletedProductTreeNode(Guid productTreeNodeId);

        IProductGroupModel GetProductGroup(IProductGroup productGroup);

        IProductModel GetNotDeletedProduct(Guid productId);

        IProductModel GetProduct(Guid productId);

        IEnumerable<IProductModel> GetAllProducts();

        /// <summary>
        /// Returns an IDisposable that the caller keeps while it needs the tracking and disposes
        /// when done.
        /// </summary>
        IDisposable TrackProductBatchesExpirationInfo();

        /// <summary>
        /// priceCategory is optional and defaults to null, as it does in the combo variant below.
        /// </summary>
        ILoyaltyActionsMenuModel CreateLoyaltyActionsMenu(
            IProductPriceProvider productPriceProvider,
            IClientPriceCategory priceCategory = null);

        IComboMenuModel CreateLoyaltyActionsComboMenu(
            IProductPriceProvider productPriceProvider,
            IClientPriceCategory priceCategory = null);
    }
}
