/*
 * Base for modifier lines under a product line; it extends the shared tracker with rules that copy
 * State, PrintTime, CookingStartTime and CookingFinishTime from ParentProduct. Derived classes
 * write Price and the commodity-mark values through protected setters, while
 * IsShowCommodityMarkIconWithAmount is fixed once from the license in the constructor. A State
 * change that leaves Added calls OnFirstTimePrinted in the derived class.
 */
using System;
using System.Windows;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Model.DependencyTracking;

namespace IxteMex.Model
{
    internal abstract class OrderItemModifierModelBase : OrderItemModel
    {
        /// <summary>
        /// Wraps the shared OrderItemModel tracker, so these rules run beside the base rules on the
        /// same instance.
        /// </summary>
        private static readonly IDependenciesTrackerInheritanceWrapper<OrderItemModifierModelBase>
            Tracker;

        /// <summary>
        /// All keys are registered before the Tracker statement at the end, which passes them in.
        /// </summary>
        static OrderItemModifierModelBase() {
            // State is the only property here with a change callback, and that callback is what
            // triggers OnFirstTimePrinted.
            StatePropertyKey =
                DependencyPropertyHelper<OrderItemModifierModelBase>.RegisterReadOnly(o => o.State,
                                                                                       StateChanged_UpdateCache);
            StateProperty = StatePropertyKey.DependencyProperty;
            PrintTimePropertyKey =
                DependencyPropertyHelper<OrderItemModifierModelBase>.RegisterReadOnly(o => o.PrintTime);
            PrintTimeProperty = PrintTimePropertyKey.DependencyProperty;
            CookingStartTimePropertyKey =
                DependencyPropertyHelper<OrderItemModifierModelBase>.RegisterReadOnly(o => o.CookingStartTime);
            CookingStartTimeProperty = CookingStartTimePropertyKey.DependencyProperty;
            CookingFinishTimePropertyKey =
                DependencyPropertyHelper<OrderItemModifierModelBase>.RegisterReadOnly(o => o.CookingFinishTime);
            CookingFinishTimeProperty = CookingFinishTimePropertyKey.DependencyProperty;
            PricePropertyKey =
                DependencyPropertyHelper<OrderItemModifierModelBase>.RegisterReadOnly(o => o.Price, decimal.Zero);
            PriceProperty = PricePropertyKey.DependencyProperty;
            CommodityMarkPropertyKey =
                DependencyPropertyHelper<OrderItemModifierModelBase>.RegisterReadOnly(o => o.CommodityMark, (ICommodityMarkInfo)null);
            CommodityMarkProperty = CommodityMarkPropertyKey.DependencyProperty;
            IsCommodityMarkRequiredPropertyKey =
                DependencyPropertyHelper<OrderItemModifierModelBase>.RegisterReadOnly(o => o.IsCommodityMarkRequired, false);
            IsCommodityMarkRequiredProperty = IsCommodityMarkRequiredPropertyKey.DependencyProperty;
            IsShowCommodityMarkIconWithAmountPropertyKey =
                DependencyPropertyHelper<OrderItemModifierModelBase>.RegisterReadOnly(o => o.IsShowCommodityMarkIconWithAmount, false);
            IsShowCommodityMarkIconWithAmountProperty = IsShowCommodityMarkIconWithAmountPropertyKey.DependencyProperty;

            // Every rule below reads through ParentProduct, so each copied value follows the
            // matching property of the parent product.
            var productPath = ObjectPath.Create<OrderItemModifierModelBase>(o => o.ParentProduct);

            Tracker = GetWrapperFor<OrderItemModifierModelBase>()
                .AddDependency(StatePropertyKey, o => o.ParentProduct.State,
                               productPath.Combine(OrderItemWithChildrenModelBase.StateProperty))
                .AddDependency(PrintTimePropertyKey, o => o.ParentProduct.PrintTime,
                               productPath.Combine(OrderItemWithChildrenModelBase.PrintTimeProperty))
                .AddDependency(CookingStartTimePropertyKey, o => o.ParentProduct.CookingStartTime,
                               productPath.Combine(OrderItemWithChildrenModelBase.CookingStartTimeProperty))
                .AddDependency(CookingFinishTimePropertyKey, o => o.ParentProduct.CookingFinishTime,
                               productPath.Combine(OrderItemWithChildrenModelBase.CookingFinishTimeProperty));
        }

        /// <summary>
        /// The base constructor runs first and starts the base tracker; this body then rejects a
        /// null product. ParentProduct must be assigned before StartTracking, because every rule
        /// here dereferences it.
        /// </summary>
        protected OrderItemModifierModelBase(Guid id, [NotNull]IOrderItemProductModel orderItemProduct, IOrderModel order)
            : base(id, order)
        {
            if (orderItemProduct == null)
            {
                throw new ArgumentNullException(nameof(orderItemProduct));
            }
            // Read once from the license service: true when multi-quantity marks are active or the
            // ENFORCE_UKRAINE_FISCALIZATION regional feature is allowed; the private setter keeps
            // it from changing afterwards.
            IsShowCommodityMarkIconWithAmount = ServiceFactory.Instance.License.IsMultiQtyMarksActive || ServiceFactory.Instance.License.IsRegionalFeatureAllowed(RegionalFeatureId.ENFORCE_UKRAINE_FISCALIZATION);
            ParentProduct = orderItemProduct;

            StartTracking(Tracker);
        }

        public IOrderItemProductModel ParentProduct { get; }

        /// <summary>
        /// Returns the same object as ParentProduct, typed as the parent interface.
        /// </summary>
        public IOrderItemWithChildrenModelBase Parent => ParentProduct;

        /// <summary>
        /// Not stored, so it always reflects the parent product's current IsPrinted.
        /// </summary>
        public bool IsPrinted => ParentProduct.IsPrinted;

        /// <summary>
        /// Sealed to false, so no modifier can be a time-pay service.
        /// </summary>
        public sealed override bool IsTimePayService => false;

        /// <summary>
        /// Fires on each transition out of Added, whatever the new state. Moving from Added to
        /// another state calls OnFirstTimePrinted, and a later change between two non-Added states
        /// does not. Returning to Added and leaving it again calls it again.
        /// </summary>
        private void OnStateChanged([NotNull] DpChangedEventArgs<OrderProductState> args)
        {
            if (args.OldValue == OrderProductState.Added)
            {
                OnFirstTimePrinted();
            }
        }

        protected abstract void OnFirstTimePrinted();

        private static void StateChanged_UpdateCache(OrderItemModifierModelBase self,
                                                     DpChangedEventArgs<OrderProductState> e)
        {
            self.OnStateChanged(e);
        }

        #region State

        /// <summary>
        /// The key is private, so only the tracker rule writes State, copying the parent's value.
        /// </summary>
        private static readonly DependencyPropertyKey StatePropertyKey;
        public static readonly DependencyProperty StateProperty;

        public OrderProductState State => (OrderProductState)GetValue(StateProperty);

        #endregion

        #region PrintTime

        /// <summary>
        /// PrintTime and the two cooking times are likewise written only by the tracker from the
        /// parent product, so they are null whenever the parent's values are null.
        /// </summary>
        private static readonly DependencyPropertyKey PrintTimePropertyKey;
        public static readonly DependencyProperty PrintTimeProperty;

        public DateTime? PrintTime => (DateTime?)GetValue(PrintTimeProperty);

        #endregion

        #region CookingStartTime

        private static readonly DependencyPropertyKey CookingStartTimePropertyKey;
        public static readonly DependencyProperty CookingStartTimeProperty;

        public DateTime? CookingStartTime => (DateTime?)GetValue(CookingStartTimeProperty);

        #endregion

        #region CookingFinishTime

        private static readonly DependencyPropertyKey CookingFinishTimePropertyKey;
        public static readonly DependencyProperty CookingFinishTimeProperty;

        public DateTime? CookingFinishTime => (DateTime?)GetValue(CookingFinishTimeProperty);

        #endregion

        #region Price

        /// <summary>
        /// Defaults to zero; the key is protected, so derived classes can set Price through the
        /// setter or through the key directly.
        /// </summary>
        protected static readonly DependencyPropertyKey PricePropertyKey;
        public static readonly DependencyProperty PriceProperty;

        public decimal Price
        {
            get => (decimal)GetValue(PriceProperty);
            protected set => SetValue(PricePropertyKey, value);
        }

        #endregion
        
        #region CommodityMark

        private static readonly DependencyPropertyKey CommodityMarkPropertyKey;
        public static readonly DependencyProperty CommodityMarkProperty;

        /// <summary>
        /// Defaults to null and is written only by derived classes.
        /// </summary>
        public ICommodityMarkInfo CommodityMark {
            get => (ICommodityMarkInfo) GetValue(CommodityMarkProperty);
            protected set => SetValue(CommodityMarkPropertyKey, value);
        }

        #endregion

        #region IsCommodityMarkRequired

        private static readonly DependencyPropertyKey IsCommodityMarkRequiredPropertyKey;
        public static readonly DependencyProperty IsCommodityMarkRequiredProperty;

        /// <summary>
        /// Defaults to false; derived classes decide when a mark is required.
        /// </summary>
        public bool IsCommodityMarkRequired {
            get => (bool) GetValue(IsCommodityMarkRequiredProperty);
            protected set => SetValue(IsCommodityMarkRequiredPropertyKey, value);
        }

        #endregion

        #region IsShowCommodityMarkIconWithAmount

        private static readonly DependencyPropertyKey IsShowCommodityMarkIconWithAmountPropertyKey;
        public static readonly DependencyProperty IsShowCommodityMarkIconWithAmountProperty;

        public bool IsShowCommodityMarkIconWithAmount
        {
            get => (bool) GetValue(IsShowCommodityMarkIconWithAmountProperty);
            private set => SetValue(IsShowCommodityMarkIconWithAmountPropertyKey, value);
        }

        #endregion
    }
}
