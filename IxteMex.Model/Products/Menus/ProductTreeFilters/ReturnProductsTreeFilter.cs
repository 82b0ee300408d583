/*
 * Filters the menu for product returns, admitting only returnable product types and, unless the
 * return model asks to show everything, only products in its section's menu; a refilter is
 * signalled whenever the show-all flag or the section changes.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using Brarovo.CashServer.Services;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;

namespace IxteMex.Model.Products.Menus.ProductTreeFilters
{
    internal sealed class ReturnProductsTreeFilter : BaseProductTreeFilter
    {
        private readonly IReturnProductsModel model;

        public ReturnProductsTreeFilter(IReturnProductsModel model)
        {
            this.model = model;
            // Changes of either property are reduced to Unit, since subscribers only need to know
            // that CheckProduct must be run again.
            RefilterNotifications = ObjectPath.CreateObservableFor(
                    ObjectPath.Merge(
                        ObjectPath.CreatePath(ReturnProductsModel.ShowAllProductsInMenuProperty),
                        ObjectPath.CreatePath(ReturnProductsModel.SectionProperty)),
                    model)
                .Select(_ => Unit.Default);
        }

        public override IObservable<Unit> RefilterNotifications { get; }

        protected override bool CheckProduct(IProductModel product)
        {
            if (product.BaseProduct.Type.NotIn(
                ProductType.DISH,
                ProductType.GOODS,
                ProductType.MODIFIER,
                ProductType.RATE,
                ProductType.SERVICE))
            {
                return false;
            }

            // Items for purchase are never offered for return, even with show-all on.
            if (product.BaseProduct.IsForPurchase)
            {
                return false;
            }

            if (model.ShowAllProductsInMenu)
            {
                return true;
            }

            // Show-all skips this cooking-place requirement and the section-menu check below,
            // which uses the section's default price category and no price-list document.
            if (product.CookingPlaceType == null)
            {
                return false;
            }

            return
                ServiceFactory.Instance.Products
                .IsIncludedInSectionMenu(
                    product.BaseProduct, 
                    model.Section.RestaurantSection, 
                    model.Section.RestaurantSection.DefaultPriceCategory, null, null);
        }
    }
}
