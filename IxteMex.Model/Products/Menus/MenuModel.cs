/*
 * Builds the product menu from a fast menu, a dynamic region and optional quick-payment buttons,
 * and takes ownership of them for disposal. The constructor sets itself as parent of the region's
 * hierarchical menu, of the loyalty and combo menus when loyalty exists, and of the fast menu. The
 * change overrides copy the price and stop-list display settings onto the hierarchical and fast
 * menus.
 */
using System;
using Brarovo.Common.Ui;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Wpf;
using IxteMex.Common.Core.Sounds;
using IxteMex.Common.Ui;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DynamicRegion;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.QuickPayment;
using IxteMex.Model.CashSessions;
using IxteMex.Model.DynamicRegion;
using IxteMex.Model.ProductsLayout;

namespace IxteMex.Model.Products.Menus
{
    /// <summary>
    /// Модель меню товаров
    /// </summary>
    internal sealed class MenuModel : BaseMenuModel, IMenuModel
    {
        private readonly HierarchicalMenuModel hierarchicalMenu;

        public MenuModel(FastMenuModel fastMenu, IDynamicRegionModel dynamicRegion, IQuickPaymentModel quickPaymentButtons)
        {
            if (fastMenu == null)
                throw new ArgumentNullException("fastMenu");

            FastMenu = AddDisposable(fastMenu);

            DynamicRegion = AddDisposable(dynamicRegion);
            // QuickPayment stays null when no buttons are given.
            if (quickPaymentButtons != null)
            {
                QuickPayment = AddDisposable(quickPaymentButtons);
            }
            // The region's menu must be the concrete HierarchicalMenuModel, or the cast throws
            // InvalidCastException. The reference is kept so that display settings can be
            // forwarded to it.
            hierarchicalMenu = (HierarchicalMenuModel)dynamicRegion.HierarchicalMenu;
            hierarchicalMenu.SetParent(this);
            if (dynamicRegion.Loyalty != null)
            {
                ((LoyaltyActionsMenu.LoyaltyActionsMenuModel)dynamicRegion.Loyalty.LoyaltyActionsMenu).SetParent(this);
                ((LoyaltyActionsMenu.ComboMenuModel)dynamicRegion.Loyalty.ComboMenu).SetParent(this);
            }
            fastMenu.SetParent(this);
        }
        
        public IFastMenuModel FastMenu { get; }

        public IDynamicRegionModel DynamicRegion { get; }

        public IQuickPaymentModel QuickPayment { get; }

        /// <summary>
        /// Each handler reads the property's current value instead of the event args and pushes it
        /// to both menus; quick payment receives none of these settings.
        /// </summary>
        protected override void ShowStopListInfoChanged(DpChangedEventArgs<bool> a)
        {
            hierarchicalMenu.ShowStopListInfo = ShowStopListInfo;
            FastMenu.ShowStopListInfo = ShowStopListInfo;
        }

        protected override void ShowPricesChanged(DpChangedEventArgs<bool> a)
        {
            hierarchicalMenu.ShowPrices = ShowPrices;
            FastMenu.ShowPrices = ShowPrices;
        }

        protected override void AutoHidePricesChanged(DpChangedEventArgs<bool> a)
        {
            hierarchicalMenu.AutoHidePrices = AutoHidePrices;
            FastMenu.AutoHidePrices = AutoHidePrices;
        }

    }
}
