/*
 * Loyalty panel model for one order. The constructor picks the order's price category, builds a
 * loyalty actions menu and a combo menu for that category, and turns changes of the order's Mode
 * into an observable stream. Update must be called on the UI thread with a loyalty result. It
 * passes that result to both menus, then gives the combo menu the current non-deleted combo
 * definitions from the server entities. Both menus are passed through AddDisposable of the
 * disposable base before they are stored.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Common.Ui;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.LoyaltyActionsMenu;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;

namespace IxteMex.Model.LoyaltyActionsMenu
{
    /// <summary>
    /// Модель лояльности.
    /// </summary>
    internal sealed class LoyaltyModel : DisposableModelBase<LoyaltyModel>, ILoyaltyModel
    {
        #region Constructors

        /// <summary>
        /// Класс, описывающий модель лояльности.
        /// </summary>
        /// <param name="productPriceProvider">Провайдер цен продукта.</param>
        /// <param name="order">Текущий заказ.</param>
        public LoyaltyModel(IProductPriceProvider productPriceProvider, IOrderModel order)
        {
            if (productPriceProvider == null)
            {
                throw new ArgumentNullException(nameof(productPriceProvider));
            }

            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            this.order = order;

            // The applied category is used when there is one. If AppliedPriceCategory or its
            // PriceCategory is null, the ?. and ?? operators fall back to the builder's default.
            // The category is chosen once here, so both menus get the same one.
            var priceCategory = order.Builder.AppliedPriceCategory?.PriceCategory ?? order.Builder.DefaultPriceCategory;
            LoyaltyActionsMenu = AddDisposable(ModelFactory.AllProducts.CreateLoyaltyActionsMenu(productPriceProvider, priceCategory));
            ComboMenu = AddDisposable(ModelFactory.AllProducts.CreateLoyaltyActionsComboMenu(productPriceProvider, priceCategory));

            var pathToOrderMode = ObjectPath.CreatePath(OrderModel.ModeProperty);

            // The conversion lambda ignores the path and object it receives and reads order.Mode
            // at the moment the event fires. The handler is attached to PathDataChanged only when
            // someone subscribes and is detached when that subscription is disposed, so each
            // subscriber adds its own handler.
            orderEditModeObservable = Observable.FromEvent<PathDataChangedHandler, OrderEditMode>(
                handler => (ObjectPath.Path path, DependencyObject dp) => handler(order.Mode),
                handler => pathToOrderMode.PathDataChanged += handler,
                handler => pathToOrderMode.PathDataChanged -= handler);

            // Tracking starts only after the observable is built. The cast requires the order to
            // be a DependencyObject at runtime; otherwise an InvalidCastException is thrown here.
            StartTracking(pathToOrderMode, (DependencyObject)order);
        }

        #endregion

        #region Public methods

        public void Update(LoyaltyResult loyaltyInfo)
        {
            if (loyaltyInfo == null)
            {
                throw new ArgumentNullException(nameof(loyaltyInfo));
            }

            // The menus are dependency objects bound to the UI thread, so Update must not run on a
            // worker thread.
            UiDispatcher.VerifyAccess();

            LoyaltyActionsMenu.Update(loyaltyInfo);
            ComboMenu.Update(loyaltyInfo);

            // Combo definitions are read again on each Update, after the loyalty result has been
            // applied. This lets the combo menu see combos added or deleted on the server since
            // the previous call.
            var activeRmsCombos = ServiceFactory.Instance.EntitiesManager.ServerEntities.GetAllNotDeleted<IComboDefinition>();
            ComboMenu.UpdateRmsCombos(activeRmsCombos);
        }

        #endregion

        #region Public properties

        private readonly IOrderModel order;
        private readonly IObservable<OrderEditMode> orderEditModeObservable;

        /// <summary>
        /// Текущий заказ.
        /// </summary>
        public IOrderModel Order
            => order;

        /// <summary>
        /// Поток событий, возникших при изменении режима заказа.
        /// </summary>
        public IObservable<OrderEditMode> OrderEditModeObservable
            => orderEditModeObservable;

        /// <summary>
        /// Меню действий по лояльности.
        /// </summary>
        public ILoyaltyActionsMenuModel LoyaltyActionsMenu
        {
            get { return (ILoyaltyActionsMenuModel) GetValue(LoyaltyActionsMenuProperty); }
            private set { SetValue(LoyaltyActionsMenuPropertyKey, value); }
        }

        /// <summary>
        /// Меню комбо.
        /// </summary>
        public IComboMenuModel ComboMenu
        {
            get { return (IComboMenuModel)GetValue(ComboMenuProperty); }
            private set { SetValue(ComboMenuPropertyKey, value); }
        }

        /// <summary>
        /// Модель активна.
        /// </summary>
        public bool IsEnabled
        {
            get { return (bool) GetValue(IsEnabledProperty); }
            set { SetValue(IsEnabledProperty, value); }
        }

        /// <summary>
        /// У клиента есть референс.
        /// </summary>
        public bool CustomerHasReferrer
        {
            get { return (bool) GetValue(CustomerHasReferrerProperty); }
            set { SetValue(CustomerHasReferrerProperty, value); }
        }
        #endregion

        #region Public fields

        /// <summary>
        /// Read-only keys keep both menus fixed to the instances created in the constructor.
        /// </summary>
        private static readonly DependencyPropertyKey LoyaltyActionsMenuPropertyKey = DependencyPropertyHelper<LoyaltyModel>.RegisterReadOnly(o => o.LoyaltyActionsMenu);
        public static readonly DependencyProperty LoyaltyActionsMenuProperty = LoyaltyActionsMenuPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey ComboMenuPropertyKey = DependencyPropertyHelper<LoyaltyModel>.RegisterReadOnly(o => o.ComboMenu);
        public static readonly DependencyProperty ComboMenuProperty = ComboMenuPropertyKey.DependencyProperty;

        /// <summary>
        /// IsEnabled starts as true when nothing sets it, while CustomerHasReferrer is registered
        /// without an explicit default.
        /// </summary>
        public static readonly DependencyProperty IsEnabledProperty = DependencyPropertyHelper<LoyaltyModel>.Register(o => o.IsEnabled, true);
        public static readonly DependencyProperty CustomerHasReferrerProperty = DependencyPropertyHelper<LoyaltyModel>.Register(o => o.CustomerHasReferrer);
        #endregion
    }
}
