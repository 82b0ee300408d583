/*
 * Shows an order's preliminary payments, unprocessed external payments, voiced payments and
 * visible prepays as one item list. From that list, the numpad value and the chosen payment type,
 * it derives how much change is due and whether the user may pay, add, edit or process an item.
 * Each derived value is a read-only dependency property whose formula and sources are declared
 * once in the static tracker, and once the constructor starts tracking, any change to a source
 * recomputes its targets. The formulas chain: PaymentsWithChangeSum feeds
 * PaymentsWithoutChangeSum, both feed ChangeSum, and ChangeSum feeds CanPay and CanProcessItem.
 */
#region

using System;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.MVCFramework.ModelInterfaces;
using IxteMex.Common.MVCFramework.ModelInterfaces.ValueInput;
using IxteMex.Model.ValueInput;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;


#endregion

namespace IxteMex.Model
{
    internal sealed class PreliminaryPaymentModel : PrepayModelBase, IPreliminaryPaymentModel
    {
        #region Dependency properties

        #region CanEditPreliminaryPayment dependency properties

        /// <summary>
        /// Registered read-only with a default of false; the key stays private, so only the tracker
        /// below can set the value.
        /// </summary>
        private static readonly DependencyPropertyKey CanEditPreliminaryPaymentPropertyKey =
           DependencyPropertyHelper<PreliminaryPaymentModel>.RegisterReadOnly(o => o.CanEditPreliminaryPayment, false);
        public static readonly System.Windows.DependencyProperty CanEditPreliminaryPaymentProperty =
           CanEditPreliminaryPaymentPropertyKey.DependencyProperty;

        #endregion

        #region EditMode dependency properties

        /// <summary>
        /// Writable from outside, unlike the computed properties; Update resets it to false on
        /// every reload.
        /// </summary>
        public static readonly System.Windows.DependencyProperty EditModeProperty =
            DependencyPropertyHelper<PreliminaryPaymentModel>.Register(o => o.EditMode, false);

        #endregion

        #region CanPay dependency properties

        private static readonly DependencyPropertyKey CanPayPropertyKey =
           DependencyPropertyHelper<PreliminaryPaymentModel>.RegisterReadOnly(o => o.CanPay, false);
        public static readonly System.Windows.DependencyProperty CanPayProperty =
           CanPayPropertyKey.DependencyProperty;

        #endregion

        #region PaymentsWithChangeSum dependency properties

        private static readonly DependencyPropertyKey PaymentsWithChangeSumPropertyKey =
           DependencyPropertyHelper<PreliminaryPaymentModel>.RegisterReadOnly(o => o.PaymentsWithChangeSum, decimal.Zero);
        public static readonly System.Windows.DependencyProperty PaymentsWithChangeSumProperty =
           PaymentsWithChangeSumPropertyKey.DependencyProperty;

        #endregion

        #region PaymentsWithoutChangeSum dependency properties

        private static readonly DependencyPropertyKey PaymentsWithoutChangeSumPropertyKey =
           DependencyPropertyHelper<PreliminaryPaymentModel>.RegisterReadOnly(o => o.PaymentsWithoutChangeSum, decimal.Zero);
        public static readonly System.Windows.DependencyProperty PaymentsWithoutChangeSumProperty =
           PaymentsWithoutChangeSumPropertyKey.DependencyProperty;

        #endregion

        #region ChangeSum dependency properties

        private static readonly DependencyPropertyKey ChangeSumPropertyKey =
           DependencyPropertyHelper<PreliminaryPaymentModel>.RegisterReadOnly(o => o.ChangeSum, decimal.Zero);
        public static readonly System.Windows.DependencyProperty ChangeSumProperty =
           ChangeSumPropertyKey.DependencyProperty;

        #endregion

        #endregion

        /// <summary>
        /// Only handed out through AdditionalPaymentData; it may be null, since the constructor
        /// does not check it.
        /// </summary>
        private readonly DeliveryAdditionalPaymentData deliveryAdditionalPaymentData;

        /// <summary>
        /// Shared by all instances: each AddDependency names a read-only key, the formula that
        /// computes it and the sources that rerun it, while OverrideDependency replaces the base
        /// model's formula for an inherited key and may call that formula through its second
        /// argument. A numpad path combines the Numpad object with its DecimalValue, so both
        /// replacing the numpad and typing rerun the formula. CanEditPreliminaryPayment is true
        /// only for a selected non-external item whose numpad value is positive, or zero where the
        /// type allows it, and differs from the item's current sum.
        /// </summary>
        private static readonly IDependenciesTrackerInheritanceWrapper<PreliminaryPaymentModel> Tracker =
            GetWrapperFor<PreliminaryPaymentModel>()
                .AddDependency(CanEditPreliminaryPaymentPropertyKey,
                               p => p.SelectedItem != null
                                    && !p.SelectedItem.IsExternal
                                    && (p.Numpad.DecimalValue > decimal.Zero
                                        || p.SelectedItem.TypeAndCurrency.PaymentType.ZeroPreliminaryPaymentAllowed())
                                    && p.SelectedItem.Sum != p.Numpad.DecimalValue,
                               SelectedItemProperty,
                               ObjectPath
                                  .Create<PreliminaryPaymentModel>(model => model.Numpad)
                                  .Combine(BaseDecimalValueInputModel.DecimalValueProperty))
                .AddDependency(CanPayPropertyKey,
                               p => p.CalcCanPay(),
                               EditModeProperty,
                               ObjectPath.Create<PrepayModelBase>(prepay => prepay.Items),
                               DecimalSumProperty,
                               ChangeSumProperty,
                               ObjectPath
                                  .Create<PreliminaryPaymentModel>(model => model.Numpad)
                                  .Combine(BaseDecimalValueInputModel.DecimalValueProperty),
                               OrderTotalSumProperty,
                               CurrentPaymentTypeAndCurrencyProperty,
                               ObjectPath
                                  .Create<PrepayModelBase>(_ => ModelFactory.GroupSettings)
                                  .Combine(GroupSettingsModel.IsWaiterStationProperty))
                .AddDependency(PaymentsWithChangeSumPropertyKey,
                               p => p.CalcPaymentsWithChangeSum(),
                               ObjectPath.Create<PrepayModelBase>(prepay => prepay.Items))
                .AddDependency(PaymentsWithoutChangeSumPropertyKey,
                               p => p.CalcPaymentsWithoutChangeSum(),
                               DecimalSumProperty,
                               PaymentsWithChangeSumProperty)
                .AddDependency(ChangeSumPropertyKey,
                               p => p.CalcChangeSum(),
                               EditModeProperty,
                               CurrentPaymentTypeAndCurrencyProperty,
                               OrderTotalSumProperty,
                               ObjectPath.Create<PreliminaryPaymentModel>(model => model.Numpad)
                                         .Combine(BaseDecimalValueInputModel.DecimalValueProperty),
                               PaymentsWithChangeSumProperty,
                               PaymentsWithoutChangeSumProperty)
                .OverrideDependency(CanAddPrepayPropertyKey,
                                    (p, _) => CalcCanAddPreliminaryItem(p),
                                    CanEditPreliminaryPaymentProperty,
                                    EditModeProperty)
                .OverrideDependency(InitialSumPropertyKey,
                                    (p, calcInitialSumBase) => p.EditMode ? p.CalcInitialEditSum() : calcInitialSumBase.Invoke(),
                                    SelectedItemProperty,
                                    EditModeProperty)
                .OverrideDependency(CanProcessItemPropertyKey,
                                    (p, baseFunc) => p.CalcCanProcessItem(baseFunc),
                                    CanEditPreliminaryPaymentProperty,
                                    EditModeProperty,
                                    ChangeSumProperty,
                                    SelectedItemProperty);

        public bool CanEditPreliminaryPayment
        {
            get { return (bool)GetValue(CanEditPreliminaryPaymentProperty); }
        }

        public bool EditMode
        {
            get { return (bool)GetValue(EditModeProperty); }
            set { SetValue(EditModeProperty, value); }
        }

        public bool CanPay
        {
            get { return (bool)GetValue(CanPayProperty); }
        }

        public decimal PaymentsWithChangeSum
        {
            get { return (decimal)GetValue(PaymentsWithChangeSumProperty); }
        }

        public decimal PaymentsWithoutChangeSum
        {
            get { return (decimal)GetValue(PaymentsWithoutChangeSumProperty); }
        }

        public decimal ChangeSum
        {
            get { return (decimal)GetValue(ChangeSumProperty); }
        }

        /// <summary>
        /// In edit mode, adding means committing the edit, so it follows CanEditPreliminaryPayment.
        /// Otherwise the base check CanAddNonZeroPrepay must pass and the numpad must hold a
        /// positive amount, unless the current payment type allows zero preliminary payments; with
        /// no current type a zero amount is refused.
        /// </summary>
        private static bool CalcCanAddPreliminaryItem(PreliminaryPaymentModel p)
        {
            if (p.EditMode)
                return p.CanEditPreliminaryPayment;

            return CanAddNonZeroPrepay(p)
                   && (p.Numpad.DecimalValue > decimal.Zero
                       || (p.CurrentPaymentTypeAndCurrency != null
                           && p.CurrentPaymentTypeAndCurrency.PaymentType.ZeroPreliminaryPaymentAllowed()));
        }

        /// <summary>
        /// Proposes the amount that would make the items cover the order total exactly if the
        /// selected item took it. Example: order 100, DecimalSum 80, selected item 30: DecimalSum
        /// minus the selected item is 50, so 100 - 80 + 30 = 50. Returns null when nothing is
        /// selected, when the order has no undeleted products, or when the rest already reaches the
        /// total.
        /// </summary>
        private decimal? CalcInitialEditSum()
        {
            if (SelectedItem == null)
                return null;

            if (!Services.Orders.HasNotDeletedProducts(Order))
                return null;

            decimal orderSum = OrderTotalSum;
            if (orderSum <= DecimalSum - SelectedItem.Sum)
                return null;

            return orderSum - DecimalSum + SelectedItem.Sum;
        }

        /// <summary>
        /// A null order is rejected only after the base constructor has received it; tracking
        /// starts last, once the field is assigned.
        /// </summary>
        public PreliminaryPaymentModel(IDeliveryOrderBuilder order, DeliveryAdditionalPaymentData deliveryAdditionalPaymentData)
            : base(order)
        {
            if (order == null) throw new ArgumentNullException("order");

            this.deliveryAdditionalPaymentData = deliveryAdditionalPaymentData;

            StartTracking(Tracker);
        }

        public override void Update(bool resetCurrentSum = true)
        {
            base.Update(resetCurrentSum);
            // Built without a cash register, so these items can give change if their payment type
            // displays it.
            var preliminaryPayments = Order.GetPaymentItems().Where(
                p => p.IsPreliminary
                     || p.IsExternalNonProcessedInternally()
                     || p.Status == PaymentItemStatus.Voiced).Select(item => PrepayItemModel.Create(item));

            // Prepay items keep their cash register, which marks them as counted: CanGiveChange is
            // false for them, and CalcCanPay does not treat them as changeable prepays.
            var prepaysGroup = Order.GetPrepayItems().Where(item => item.IsVisibleInPrepayments()).Select(item => PrepayItemModel.Create(item, item.CashRegister));

            // Edit mode ends before the list is replaced.
            EditMode = false;
            ItemsInternal.Set(preliminaryPayments.Concat(prepaysGroup));

            // A zero numpad means no new amount is pending after a reload.
            Numpad.SetValue(decimal.Zero);
            // An existing selection is kept; otherwise the first item is chosen, or null when the
            // list is empty.
            if (SelectedItem == null)
                SelectedItem = Items.FirstOrDefault();
        }

        /// <summary>
        /// Always true for this model, overriding the base answer.
        /// </summary>
        public override bool CanEditItems
        {
            get { return true; }
        }

        public DeliveryAdditionalPaymentData AdditionalPaymentData
        {
            get { return deliveryAdditionalPaymentData; }
        }

        #region EntryCalculates

        /// <summary>
        /// Total of items whose type displays change, that are not processed externally and have no
        /// cash register.
        /// </summary>
        private decimal CalcPaymentsWithChangeSum()
        {
            return Items.Where(pi => pi.CanGiveChange).Sum(pi => pi.Sum);
        }

        /// <summary>
        /// The rest of DecimalSum, so the two parts always add up to DecimalSum.
        /// </summary>
        private decimal CalcPaymentsWithoutChangeSum()
        {
            return DecimalSum - PaymentsWithChangeSum;
        }

        /// <summary>
        /// The first line equals DecimalSum minus OrderTotalSum, the overpayment of all items. In
        /// edit mode that overpayment, floored at zero, is the change. Otherwise the numpad amount
        /// is added, and the change is capped by what change-giving payments hold, including the
        /// numpad amount when the current type displays change. Example: total 100, without-change
        /// 30, with-change 50, numpad 40 on a change type: 50 - 70 + 40 = 20, cap 90, change 20.
        /// With a non-change type, with-change 10, without-change 80 and numpad 30, the result 20
        /// is capped at 10.
        /// </summary>
        private decimal CalcChangeSum()
        {
            decimal totalDeliverySum = PaymentsWithChangeSum - (OrderTotalSum - PaymentsWithoutChangeSum);
            if (EditMode)
            {
                if (totalDeliverySum <= decimal.Zero)
                    totalDeliverySum = decimal.Zero;
                return totalDeliverySum;
            }
            totalDeliverySum += Numpad.DecimalValue;
            decimal paymentsWithChangeSum = PaymentsWithChangeSum;
            if (CurrentPaymentTypeAndCurrency != null && CurrentPaymentTypeAndCurrency.PaymentType.CanDisplayChange)
                paymentsWithChangeSum += Numpad.DecimalValue;
            if (totalDeliverySum <= decimal.Zero)
                return decimal.Zero;
            return Math.Min(totalDeliverySum, paymentsWithChangeSum);
        }
        #endregion
        
        #region CanPay

        /// <summary>
        /// Shared gate for paying and processing: refused in edit mode, on a waiter station, or
        /// when the order has no undeleted products.
        /// </summary>
        private bool CommonCanPay()
        {
            if (EditMode) return false;
            if (ModelFactory.GroupSettings.IsWaiterStation) return false;

            return Services.Orders.HasNotDeletedProducts(Order);
        }

        private bool CalcCanPay()
        {
            if (!CommonCanPay()) return false;

            decimal orderSum = OrderTotalSum;

            // The amount kept after giving change must not exceed the order total. Example: items
            // 80, numpad 40 and change 20 give 100, which is allowed for a total of 100.
            if (DecimalSum + Numpad.DecimalValue - ChangeSum > orderSum) return false;

            // Refused when the whole entered amount would be returned as change on a type that
            // displays change.
            if (Numpad.DecimalValue == ChangeSum && ChangeSum != decimal.Zero
                && CurrentPaymentTypeAndCurrency != null && CurrentPaymentTypeAndCurrency.PaymentType.CanDisplayChange)
                return false;

            // Change is also refused when it would consume an entire payment: the single
            // change-giving item or, when the list has none, the new amount on a type that can
            // give change.
            if (ChangeSum != decimal.Zero)
            {
                var changeableItems = Items.Where(pi => pi.CanGiveChange).ToArray();
                if (changeableItems.Length == 1)
                {
                    if (changeableItems[0].Sum - ChangeSum == decimal.Zero)
                        return false;
                }
                else if (changeableItems.Length == 0)
                {
                    if (CurrentPaymentTypeAndCurrency != null && CurrentPaymentTypeAndCurrency.PaymentType.CanGiveChange)
                    {
                        if (Numpad.DecimalValue - ChangeSum == decimal.Zero)
                            return false;
                    }
                }
            }

            // Paying is possible when some item is still an uncounted, internally processed,
            // prepay-allowed and non-voiced prepay, or when a positive new amount is entered with
            // a prepay-allowed type.
            if (Items.Any(prepay =>
                          prepay.CashRegister == null // Is not counted preliminary
                          && !prepay.IsProcessedExternally
                          && prepay.TypeAndCurrency.PaymentType.IsPrepayAllowed()
                          && prepay.Status != PaymentItemStatus.Voiced)) // Have changable prepays
            {
                return true;
            }
            if (Numpad.DecimalValue > decimal.Zero
                && CurrentPaymentTypeAndCurrency != null
                && CurrentPaymentTypeAndCurrency.PaymentType.IsPrepayAllowed())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Non-preliminary items use the base rule after the shared gate. Preliminary ones also
        /// need the configuration to allow prepaying them, no fiscal group override, and a
        /// prepay-allowed payment type.
        /// </summary>
        private bool CalcCanProcessItem(Func<bool> baseFunc)
        {
            if (!CommonCanPay()) return false;
            if (SelectedItem == null) return false;

            if (!SelectedItem.IsPreliminary) return baseFunc();

            if (!Services.Config.AllowPrepayPreliminaryPayments) return false;

            if (ModelFactory.GroupSettings.AllowFiscalGroupOverride) return false;

            if (!SelectedItem.TypeAndCurrency.PaymentType.IsPrepayAllowed()) return false;

            if (!SelectedItem.TypeAndCurrency.PaymentType.CanGiveChange)
            {
                // If payment type can display change then we need to know processed payments sum for sure
                // to determine whether we can make payment or not.
                // Otherwise we can not include processed payments in overall sum,
                // since external and internal payments can not give change at all.
                return SelectedItem.Sum + Order.ProcessedPaymentsSum() <= OrderTotalSum;
            }

            // A change-giving item can be processed only if something of it remains after the
            // change is paid out.
            return SelectedItem.Sum > ChangeSum;
        }

        #endregion
    }
}
