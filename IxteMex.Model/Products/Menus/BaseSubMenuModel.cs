using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;

namespace IxteMex.Model.Products.Menus
{
    /// <summary>
    /// A menu shown inside a MenuModel (fast menu, product tree, loyalty and combo menus). It
    /// prices the products it currently shows, again whenever the price provider reports a
    /// change or the product tree is reloaded, and keeps the batch expiration tracking alive for
    /// its lifetime.
    /// </summary>
    internal abstract class BaseSubMenuModel : BaseMenuModel, IBaseSubMenuModel
    {
        protected BaseSubMenuModel(IProductPriceProvider productPriceProvider, IObservable<Unit> allProductsUpdateCompletedNotifications, IDisposable expirationInfoSubscription)
        {
            if (productPriceProvider == null)
                throw new ArgumentNullException(nameof(productPriceProvider));
            if (allProductsUpdateCompletedNotifications == null)
                throw new ArgumentNullException(nameof(allProductsUpdateCompletedNotifications));

            ProductPriceProvider = productPriceProvider;
            if (expirationInfoSubscription != null)
                AddDisposable(expirationInfoSubscription);

            AddDisposable(productPriceProvider.PriceChangedObservable
                .Merge(allProductsUpdateCompletedNotifications)
                .Where(_ => !IsDisposed)
                .Subscribe(_ => SetPrices()));
        }

        public IProductPriceProvider ProductPriceProvider { get; }

        /// <summary>
        /// The menu that holds this one; set once by that menu.
        /// </summary>
        protected BaseMenuModel Parent { get; private set; }

        /// <summary>
        /// The nodes the menu shows now; their products are the ones priced.
        /// </summary>
        protected abstract IEnumerable<IBaseMenuTreeNodeModel> CurrentChildren { get; }

        /// <summary>
        /// Joins the menu to its parent: prices are shown or hidden as the parent's are (the
        /// parent passes later changes down itself); stop-list info stays as this menu's creator
        /// set it.
        /// </summary>
        internal void SetParent(BaseMenuModel parent)
        {
            if (parent == null)
                throw new ArgumentNullException(nameof(parent));
            if (Parent != null && !ReferenceEquals(Parent, parent))
                throw new InvalidOperationException("The menu already belongs to another menu.");

            Parent = parent;
            ShowPrices = parent.ShowPrices;
            AutoHidePrices = parent.AutoHidePrices;
        }

        /// <summary>
        /// Puts the provider's price on every product the menu shows now.
        /// </summary>
        protected void SetPrices()
        {
            var children = CurrentChildren;
            if (children == null)
                return;

            foreach (var product in children.OfType<IProductModel>().ToList())
                product.MenuPrice = ProductPriceProvider.GetPrice(product.BaseProduct);
        }
    }
}
