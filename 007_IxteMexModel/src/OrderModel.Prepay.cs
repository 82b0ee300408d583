/*
 * Holds the prepayment state of one order for the UI: the prepay items, the chosen payment type
 * and currency, a money numpad, and read-only flags and sums derived from them. The constructor
 * takes the order, builds the numpad and the read-only wrappers, computes the order total through
 * Update and then starts the static dependency tracker. From then on the tracker recomputes each
 * derived property whenever one of its listed sources changes. Derived classes fill the protected
 * item set, call Update when the order changes and add their own dependencies through
 * GetWrapperFor. PaymentTypes is filled only through UpdatePaymentTypes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.ExternalPaymentProcessing;
using Brarovo.CashServer.Services.Orders;
using Brarovo.CashServer.Services.Orders.Discounts;
using Brarovo.CashServer.Services.Synchronization.Data.Storable;
using Brarovo.Common;
using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Common;
using IxteMex.Common.Core.Collections;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Extensions;
using IxteMex.Common.MVCFramework;
using IxteMex.Common.MVCFramework.ModelInterfaces;
using IxteMex.Common.MVCFramework.ModelInterfaces.PaymentSystem;
using IxteMex.Common.MVCFramework.ModelInterfaces.PaymentSystem.Sberbank;
using IxteMex.Common.MVCFramework.ModelInterfaces.PaymentSystem.Sberbank.Model;
using IxteMex.Common.MVCFramework.ModelInterfaces.ValueInput;
using IxteMex.Model.RemoteDevices.Printer;
using IxteMex.Model.ValueInput;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.MoneyCards;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Reservations;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using IxteMex.Common.Printing;
using Brarovo.CashServer.Services.EntityBuilders;

namespace IxteMex.Model
{
    #region PrepayModelBase
    internal abstract class PrepayModelBase: DisposableModelBase<PrepayModelBase>, IPrepayModelBase
    {
        /// <summary>
        /// Total of all prepay items. The key is private, so only the tracker below sets it and
        /// outside code sees it read-only.
        /// </summary>
        private static readonly DependencyPropertyKey DecimalSumPropertyKey = RegisterReadOnly(o => o.DecimalSum,
                                                                                               decimal.Zero);

        public static readonly DependencyProperty DecimalSumProperty = DecimalSumPropertyKey.DependencyProperty;
        public decimal DecimalSum
        {
            get { return (decimal)GetValue(DecimalSumProperty); }
        }

        /// <summary>
        /// Backing set for Items. Derived classes add and remove prepay items here, and the public
        /// wrapper and DecimalSum follow automatically.
        /// </summary>
        protected readonly EntityObservableSet<IPrepayItemModel> ItemsInternal = new EntityObservableSet<IPrepayItemModel>();
        public ReadOnlyObservableCollection<IPrepayItemModel> Items { get; private set; }

        public static readonly DependencyProperty SelectedItemProperty = Register(o => o.SelectedItem, (IPrepayItemModel)null);
        public IPrepayItemModel SelectedItem
        {
            get { return (IPrepayItemModel)GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        /// <summary>
        /// Selected payment type plus an optional additional currency. Null means nothing is
        /// chosen, which blocks adding a prepay and leaves the suggested sum in the base currency.
        /// </summary>
        public static readonly DependencyProperty CurrentPaymentTypeAndCurrencyProperty = Register(o => o.CurrentPaymentTypeAndCurrency, (PaymentTypeAndCurrency)null);
        public PaymentTypeAndCurrency CurrentPaymentTypeAndCurrency
        {
            get { return (PaymentTypeAndCurrency)GetValue(CurrentPaymentTypeAndCurrencyProperty); }
            set { SetValue(CurrentPaymentTypeAndCurrencyProperty, value); }
        }

        private readonly ObservableCollectionEx<IPaymentType> paymentTypesInternal = new ObservableCollectionEx<IPaymentType>();
        public ReadOnlyObservableCollection<IPaymentType> PaymentTypes { get; private set; }

        /// <summary>
        /// Rates used by CalcInitialSum. It must hold a rate for any additional currency that gets
        /// selected, because the dictionary indexer throws when the key is absent.
        /// </summary>
        public IDictionary<IAdditionalCurrency, decimal> CurrencyRates { get; set; }

        protected static readonly DependencyPropertyKey CanAddPrepayPropertyKey = RegisterReadOnly(o => o.CanAddPrepay, false);
        public static readonly DependencyProperty CanAddPrepayProperty = CanAddPrepayPropertyKey.DependencyProperty;
        public bool CanAddPrepay
        {
            get { return (bool)GetValue(CanAddPrepayProperty); }
        }

        protected static readonly DependencyPropertyKey CanEditPrepayItemPropertyKey = RegisterReadOnly(o => o.CanEditPrepayItem, false);
        public static readonly DependencyProperty CanEditPrepayItemProperty = CanEditPrepayItemPropertyKey.DependencyProperty;
        public bool CanEditPrepayItem
        {
            get { return (bool)GetValue(CanEditPrepayItemProperty); }
        }

        /// <summary>
        /// False at this level; subclasses override it to allow editing.
        /// </summary>
        public virtual bool CanEditItems { get { return false; } }

        protected static readonly DependencyPropertyKey CanDeletePrepayPropertyKey = RegisterReadOnly(o => o.CanDeletePrepay, false);
        public static readonly DependencyProperty CanDeletePrepayProperty = CanDeletePrepayPropertyKey.DependencyProperty;
        public bool CanDeletePrepay
        {
            get { return (bool)GetValue(CanDeletePrepayProperty); }
        }

        protected static readonly DependencyPropertyKey CanProcessItemPropertyKey = RegisterReadOnly(o => o.CanProcessItem, false);
        public static readonly DependencyProperty CanProcessItemProperty = CanProcessItemPropertyKey.DependencyProperty;
        public bool CanProcessItem
        {
            get { return (bool)GetValue(CanProcessItemProperty); }
        }

        public static readonly DependencyProperty ShouldPrintChequeProperty = Register(p => p.ShouldPrintCheque, false);
        public bool ShouldPrintCheque
        {
            get { return (bool)GetValue(ShouldPrintChequeProperty); }
            set { SetValue(ShouldPrintChequeProperty, value); }
        }
        /// <summary>
        /// Fixed once in the constructor from whether the order has non-deleted products; Update
        /// does not refresh it.
        /// </summary>
        private readonly bool canPrintCheque = false;
        public bool CanPrintCheque { get { return canPrintCheque; } }

        /// <summary>
        /// Suggested amount still to prepay, or null when nothing is left to cover; see
        /// CalcInitialSum.
        /// </summary>
        protected static readonly DependencyPropertyKey InitialSumPropertyKey = RegisterReadOnly(o => o.InitialSum, (decimal?)null);
        public static readonly DependencyProperty InitialSumProperty = InitialSumPropertyKey.DependencyProperty;
        public decimal? InitialSum
        {
            get { return (decimal?)GetValue(InitialSumProperty); }
        }

        protected static readonly DependencyPropertyKey InitialSumInfoPropertyKey = RegisterReadOnly(o => o.InitialSumInfo, (string)null);
        public static readonly DependencyProperty InitialSumInfoProperty = InitialSumInfoPropertyKey.DependencyProperty;
        public string InitialSumInfo
        {
            get { return (string)GetValue(InitialSumInfoProperty); }
        }

        /// <summary>
        /// The order's result sum as last computed by Update; one of the sources of InitialSum.
        /// </summary>
        private static readonly DependencyPropertyKey OrderTotalSumPropertyKey = RegisterReadOnly(o => o.OrderTotalSum);
        public static readonly DependencyProperty OrderTotalSumProperty = OrderTotalSumPropertyKey.DependencyProperty;
        public decimal OrderTotalSum
        {
            get { return (decimal)GetValue(OrderTotalSumProperty); }
            private set { SetValue(OrderTotalSumPropertyKey, value); }
        }

        private readonly IBaseOrderBuilder order;
        public IBaseOrderBuilder Order
        {
            get { return order; }
        }

        private readonly IMoneyValueInputModel numpad;
        public IMoneyValueInputModel Numpad
        {
            get { return numpad; }
        }

        protected PrepayModelBase(IBaseOrderBuilder order)
        {
            if (order == null)
                throw new ArgumentNullException("order");
            this.order = order;

            // Registered with AddDisposable, so the numpad is released together with this model.
            numpad = AddDisposable(ModelFactory.GetMoneyValueInput(9999999999999999999m, decimal.Zero, decimal.Zero, true));
            Items = new ReadOnlyObservableCollection<IPrepayItemModel>(ItemsInternal);
            PaymentTypes = new ReadOnlyObservableCollection<IPaymentType>(paymentTypesInternal);

            canPrintCheque = Services.Orders.HasNotDeletedProducts(order);

            // Update runs before StartTracking, so the tracker starts from the real order total
            // instead of the default zero.
            Update();

            StartTracking(Tracker);
        }

        /// <summary>
        /// Replaces the offered payment types. If the current choice's payment type is no longer
        /// offered, the choice is dropped and the numpad's additional currency is cleared, so the
        /// numpad does not keep a currency from a removed choice.
        /// </summary>
        public void UpdatePaymentTypes(IEnumerable<IPaymentType> paymentTypes)
        {
            paymentTypesInternal.Set(paymentTypes);
            if (CurrentPaymentTypeAndCurrency != null &&
                !PaymentTypes.Contains(CurrentPaymentTypeAndCurrency.PaymentType))
            {
                CurrentPaymentTypeAndCurrency = null;
                Numpad.SetAdditionalCurrency(null);
            }
        }

        /// <summary>
        /// Only refreshes OrderTotalSum here; resetCurrentSum is not read at this level.
        /// </summary>
        public virtual void Update(bool resetCurrentSum = true)
        {
            OrderTotalSum = Services.Orders.GetResultSum(order, null, null);
        }

        /// <summary>
        /// One tracker is shared by all instances. Each entry names a read-only key, how to compute
        /// its value, and the properties or paths whose change triggers a recompute. DecimalSum
        /// watches both the Items collection and each item's Sum, so editing one item's amount also
        /// updates the total. A change in OrderTotalSum or DecimalSum recomputes InitialSum, which
        /// in turn recomputes InitialSumInfo.
        /// </summary>
        private static readonly DependenciesTracker<PrepayModelBase> Tracker = new DependenciesTracker<PrepayModelBase>()
            .AddDependency(DecimalSumPropertyKey, prepay => prepay.Items.Sum(prepayItem => prepayItem.Sum), ObjectPath.Create<PrepayModelBase>(prepay => prepay.Items).Combine(PrepayItemModel.SumProperty))
            .AddDependency(CanAddPrepayPropertyKey,
                prepay => prepay.Numpad.DecimalValue > decimal.Zero && CanAddNonZeroPrepay(prepay),
                ObjectPath.Create<PrepayModelBase>(o => o.Numpad).Combine(BaseDecimalValueInputModel.DecimalValueProperty),
                CurrentPaymentTypeAndCurrencyProperty)
            .AddDependency(CanEditPrepayItemPropertyKey, CalcCanEditPrepayItem, SelectedItemProperty)
            .AddDependency(CanDeletePrepayPropertyKey, CalcCanDeletePrepayItem, SelectedItemProperty)
            .AddDependency(CanProcessItemPropertyKey, CalcProcessItem, SelectedItemProperty)
            .AddDependency(InitialSumPropertyKey,
                          m => m.CalcInitialSum(),
                          OrderTotalSumProperty,
                          DecimalSumProperty, CurrentPaymentTypeAndCurrencyProperty)
            .AddDependency(InitialSumInfoPropertyKey,
                          m => m.CalcInitialSumInfo(),
                          InitialSumProperty,
                          CurrentPaymentTypeAndCurrencyProperty);

        /// <summary>
        /// Lets a derived class add its own dependencies to this tracker while keeping the ones
        /// declared here.
        /// </summary>
        protected static IDependenciesTrackerInheritanceWrapper<TDerived> GetWrapperFor<TDerived>() where TDerived : PrepayModelBase
        {
            return Tracker.GetWrapperFor<TDerived>();
        }

        #region Calculations

        /// <summary>
        /// Editing needs all four conditions at once: an item is selected, it is internal, its
        /// status is still Proceed, and it has no cash register.
        /// </summary>
        private static bool CalcCanEditPrepayItem(PrepayModelBase prepay)
        {
            if (prepay.SelectedItem == null)
                return false;
            // Нельзя редактировать внешние оплаты
            if (prepay.SelectedItem.IsExternal)
                return false;
            // Нельзя редактировать подтвержденные, завершённые оплаты
            if (prepay.SelectedItem.Status != PaymentItemStatus.Proceed)
                return false;
            // Нельзя редактировать предоплаты, созданные в кассовых сменах.
            if (prepay.SelectedItem.CashRegister != null)
                return false;

            return true;
        }

        /// <summary>
        /// An item tied to a cash register can be deleted whatever its status; any other item only
        /// while its status is Proceed. So a cash-register item with a closed status is deletable
        /// but not editable.
        /// </summary>
        private static bool CalcCanDeletePrepayItem(PrepayModelBase prepay)
        {
            if (prepay.SelectedItem == null)
                return false;

            if (prepay.SelectedItem.CashRegister != null)
                return true;

            // удалить можно только оплаты в режиме редактирования
            // или новые оплаты, но до подтверждения
            if (prepay.SelectedItem.Status != PaymentItemStatus.Proceed)
                return false;
            return true;
        }

        /// <summary>
        /// All five checks must pass: an item is selected, it has no cash register, it is external,
        /// it was processed externally, and its status is Proceed.
        /// </summary>
        private static bool CalcProcessItem(PrepayModelBase prepay)
        {
            if (prepay.SelectedItem == null)
                return false;

            if (prepay.SelectedItem.CashRegister != null)
                return false;

            if (!prepay.SelectedItem.IsExternal)
                return false;

            if (!prepay.SelectedItem.IsProcessedExternally)
                return false;

            // оплату можно отменить если она уже не закрыта
            return prepay.SelectedItem.Status == PaymentItemStatus.Proceed;
        }

        /// <summary>
        /// Used by CanAddPrepay and open to subclasses: a non-zero prepay needs a chosen payment
        /// type.
        /// </summary>
        protected static bool CanAddNonZeroPrepay(PrepayModelBase prepay)
        {
            if (prepay == null)
                throw new ArgumentNullException("prepay");
            return prepay.CurrentPaymentTypeAndCurrency != null;
        }

        /// <summary>
        /// Suggests the remaining amount. For example, a total of 1000 with items summing to 300
        /// gives 700 in the base currency. With an additional currency selected, the 700 is
        /// converted using that currency's rate from CurrencyRates. Returns null when the order has
        /// no non-deleted products or when the items already cover or exceed the total.
        /// </summary>
        private decimal? CalcInitialSum()
        {
            if (!Services.Orders.HasNotDeletedProducts(Order))
                return null;

            if (OrderTotalSum <= DecimalSum) return null;

            var difference = OrderTotalSum - DecimalSum;
            if (CurrentPaymentTypeAndCurrency != null && CurrentPaymentTypeAndCurrency.AdditionalCurrency != null)
                return CurrencyHelper.GetSumInAdditionalCurrency(
                    CurrentPaymentTypeAndCurrency.AdditionalCurrency.ConvertTo(),
                    CurrencyRates[CurrentPaymentTypeAndCurrency.AdditionalCurrency],
                    difference);

            return difference;
        }

        /// <summary>
        /// Formats InitialSum with a currency sign, in the selected additional currency when there
        /// is one and otherwise in the default currency. A null InitialSum stays null, so no text
        /// is shown.
        /// </summary>
        private string CalcInitialSumInfo()
        {
            if (InitialSum == null)
                return null;
            if (CurrentPaymentTypeAndCurrency != null && CurrentPaymentTypeAndCurrency.AdditionalCurrency != null)
                return CurrencyHelper.MoneyToString(InitialSum.Value,
                                                    CurrentPaymentTypeAndCurrency.AdditionalCurrency.ConvertTo(),
                                                    showCurrency: true);
            return CurrencyHelper.MoneyToString(InitialSum.Value, showCurrency: true);
        }

        #endregion
    }
    #endregion
}
