/*
 * Serves as the abstract base for prepayment screen models built around one order builder, keeping
 * the order total, the list of prepay items, the available payment types and a money numpad. The
 * constructor checks the order, builds the collections and read-only views, fixes a few flags, and
 * calls Update to set OrderTotalSum. It then starts the static dependency tracker, which keeps the
 * read-only properties (item sum, the add/edit/delete/process flags, the suggested sum and its
 * text) recomputed as their sources change. UpdatePaymentTypes swaps the payment type list from
 * outside, and derived models extend the shared tracker through GetWrapperFor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Prepay;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Model.ValueInput;

namespace IxteMex.Model.Prepay
{
	/// <summary>
	/// Derived models fill ItemsInternal and may override Update and CanEditItems, while the base
	/// derives every flag and sum from SelectedItem, Items, Numpad and
	/// CurrentPaymentTypeAndCurrency.
	/// </summary>
	internal abstract class PrepayModelBase : DisposableModelBase<PrepayModelBase>, IPrepayModelBase
	{
		/// <summary>
		/// Mutable item set for derived classes, and Items is a read-only view over it, so item
		/// changes made here reach bindings and the DecimalSum dependency.
		/// </summary>
		protected readonly EntityObservableSet<IPrepayItemModel> ItemsInternal;
		private readonly ObservableCollectionEx<IPaymentType> paymentTypesInternal;

		public ReadOnlyObservableCollection<IPrepayItemModel> Items { get; }
		public ReadOnlyObservableCollection<IPaymentType> PaymentTypes { get; }
		/// <summary>
		/// CalcInitialSum indexes this directly with the selected additional currency, so it must
		/// be set and hold a rate for any additional currency that can be selected.
		/// </summary>
		public IReadOnlyDictionary<IAdditionalCurrency, Decimal> CurrencyRates { get; set; }

		protected PrepayModelBase(IBaseOrderBuilder order, bool showGuestPrepays = false)
		{
			if (order == null)
				throw new ArgumentNullException(nameof(order));
			Order = order;
			// The numpad is registered with AddDisposable so it is disposed together with this
			// model.
			Numpad = AddDisposable(ModelFactory.GetMoneyValueInput(9999999999.999999999m, 0, 0, true));
			ItemsInternal = new EntityObservableSet<IPrepayItemModel>();
			paymentTypesInternal = new ObservableCollectionEx<IPaymentType>();

			Items = new ReadOnlyObservableCollection<IPrepayItemModel>(ItemsInternal);
			PaymentTypes = new ReadOnlyObservableCollection<IPaymentType>(paymentTypesInternal);
			// Computed once at construction and not recomputed if the order's products change
			// later.
			CanPrintCheque = Services.Orders.HasNotDeletedProducts(order);
			IsOrganizationDetailsVisible = Services.VatInvoice.IsNeedShowOrganizationDetailsOnly &&
			                               !Services.VatInvoice.IsEInvoiceEnabled;
			ShowGuestPrepays = showGuestPrepays;

			// Update is virtual and runs from this constructor, so a derived override executes
			// before the derived constructor body. It sets OrderTotalSum before tracking starts.
			Update();
			StartTracking(Tracker);
		}

		#region Dependency Properies

		/// <summary>
		/// Recomputed by the tracker as the sum of every item's Sum, and refreshed when the item
		/// set or any item's Sum changes.
		/// </summary>
		private static readonly DependencyPropertyKey DecimalSumPropertyKey =
			RegisterReadOnly(o => o.DecimalSum, 0M);

		public Decimal DecimalSum => (Decimal) GetValue(DecimalSumProperty);

		public static readonly DependencyProperty DecimalSumProperty = DecimalSumPropertyKey.DependencyProperty;

		public static readonly DependencyProperty SelectedItemProperty = Register(o => o.SelectedItem,
			(IPrepayItemModel) null);

		public IPrepayItemModel SelectedItem
		{
			get { return (IPrepayItemModel) GetValue(SelectedItemProperty); }
			set { SetValue(SelectedItemProperty, value); }
		}

		public static readonly DependencyProperty CurrentPaymentTypeAndCurrencyProperty = Register(
			o => o.CurrentPaymentTypeAndCurrency,
			(PaymentTypeAndCurrency) null);

		public PaymentTypeAndCurrency CurrentPaymentTypeAndCurrency
		{
			get { return (PaymentTypeAndCurrency) GetValue(CurrentPaymentTypeAndCurrencyProperty); }
			set { SetValue(CurrentPaymentTypeAndCurrencyProperty, value); }
		}

		protected static readonly DependencyPropertyKey CanAddPrepayPropertyKey =
			RegisterReadOnly(o => o.CanAddPrepay, false);

		public static readonly DependencyProperty CanAddPrepayProperty = CanAddPrepayPropertyKey.DependencyProperty;

		public bool CanAddPrepay => (Boolean) GetValue(CanAddPrepayProperty);

		protected static readonly DependencyPropertyKey CanEditPrepayItemPropertyKey =
			RegisterReadOnly(o => o.CanEditPrepayItem, false);

		public static readonly DependencyProperty CanEditPrepayItemProperty =
			CanEditPrepayItemPropertyKey.DependencyProperty;

		public bool CanEditPrepayItem => (Boolean) GetValue(CanEditPrepayItemProperty);

		protected static readonly DependencyPropertyKey CanDeletePrepayPropertyKey =
			RegisterReadOnly(o => o.CanDeletePrepay, false);

		public static readonly DependencyProperty CanDeletePrepayProperty =
			CanDeletePrepayPropertyKey.DependencyProperty;

		public bool CanDeletePrepay => (Boolean) GetValue(CanDeletePrepayProperty);

		protected static readonly DependencyPropertyKey CanProcessItemPropertyKey =
			RegisterReadOnly(o => o.CanProcessItem, false);

		public static readonly DependencyProperty CanProcessItemProperty = CanProcessItemPropertyKey.DependencyProperty;

		public bool CanProcessItem => (Boolean) GetValue(CanProcessItemProperty);

		public static readonly DependencyProperty ShouldPrintChequeProperty =
			Register(o => o.ShouldPrintCheque, false);

		public Boolean ShouldPrintCheque
		{
			get { return (Boolean) GetValue(ShouldPrintChequeProperty); }
			set { SetValue(ShouldPrintChequeProperty, value); }
		}

		protected static readonly DependencyPropertyKey InitialSumPropertyKey =
			RegisterReadOnly(o => o.InitialSum, (Decimal?) null);

		public static readonly DependencyProperty InitialSumProperty = InitialSumPropertyKey.DependencyProperty;

		/// <summary> Сумма для входящих пользовательских платежей </summary>
		public Decimal? InitialSum => (Decimal?) GetValue(InitialSumProperty);

		protected static readonly DependencyPropertyKey InitialSumInfoPropertyKey =
			RegisterReadOnly(o => o.InitialSumInfo, (String) null);

		public static readonly DependencyProperty InitialSumInfoProperty = InitialSumInfoPropertyKey.DependencyProperty;

		public String InitialSumInfo => (String) GetValue(InitialSumInfoProperty);

		/// <summary>
		/// Written only by Update, and InitialSum depends on it.
		/// </summary>
		private static readonly DependencyPropertyKey OrderTotalSumPropertyKey =
			RegisterReadOnly(o => o.OrderTotalSum);

		public static readonly DependencyProperty OrderTotalSumProperty = OrderTotalSumPropertyKey.DependencyProperty;

		public Decimal OrderTotalSum
		{
			get { return (Decimal) GetValue(OrderTotalSumProperty); }
			private set { SetValue(OrderTotalSumPropertyKey, value); }
		}

		public static readonly DependencyProperty OrganizationDetailsInfoProperty = Register(
			o => o.OrganizationDetailsInfo);

		public OrganizationDetailsInfo OrganizationDetailsInfo
		{
			get { return (OrganizationDetailsInfo) GetValue(OrganizationDetailsInfoProperty); }
			set { SetValue(OrganizationDetailsInfoProperty, value); }
		}

		#endregion

		public IBaseOrderBuilder Order { get; }

		public IMoneyValueInputModel Numpad { get; }

		public virtual Boolean CanEditItems => false;

		public Boolean CanPrintCheque { get; }
		public Boolean IsOrganizationDetailsVisible { get; }
		public Boolean ShowGuestPrepays { get; }

		/// <summary>
		/// Sets OrderTotalSum to the order's result sum, minus the split-VAT sum when the order's
		/// VAT invoice parameters request split VAT. For example, a result of 100 with 20 split VAT
		/// gives 80. A null VatInvoiceParameters skips the subtraction.
		/// </summary>
		public virtual void Update(Boolean resetCurrentSum = true)
		{
			OrderTotalSum = Services.Orders.GetResultSum(Order);
			if (Order.VatInvoiceParameters?.IsSplitVat == true)
				OrderTotalSum -= Services.Orders.GetSplitVatSumForWholeOrder(Order);
		}

		#region Tracker

		/// <summary>
		/// One static tracker is shared by all instances. Each dependency names the read-only key
		/// it writes, the function that computes it, and the properties or paths whose changes
		/// trigger recomputation. CanAddPrepay needs a positive numpad value and a chosen payment
		/// type. InitialSumInfo depends on InitialSum, so it updates after it.
		/// </summary>
		private static readonly DependenciesTracker<PrepayModelBase> Tracker = new DependenciesTracker<PrepayModelBase>()
			.AddDependency
			(
				DecimalSumPropertyKey,
				prepay => prepay.Items.Sum(prepayItem => prepayItem.Sum),
				ObjectPath.Create<PrepayModelBase>(prepay => prepay.Items).Combine(PrepayItemModel.SumProperty)
			)
			.AddDependency
			(
				CanAddPrepayPropertyKey,
				prepay => prepay.Numpad.DecimalValue > 0 && CanAddNonZeroPrepay(prepay),
				ObjectPath.Create<PrepayModelBase>(o => o.Numpad)
					.Combine(BaseDecimalValueInputModel.DecimalValueProperty),
				CurrentPaymentTypeAndCurrencyProperty
			)
			.AddDependency
			(
				CanEditPrepayItemPropertyKey,
				CalcCanEditPrepayItem,
				SelectedItemProperty
			)
			.AddDependency
			(
				CanDeletePrepayPropertyKey,
				CalcCanDeletePrepayItem,
				SelectedItemProperty
			)
			.AddDependency
			(
				CanProcessItemPropertyKey,
				CalcProcessItem,
				SelectedItemProperty
			)
			.AddDependency
			(
				InitialSumPropertyKey,
				m => m.CalcInitialSum(),
				OrderTotalSumProperty,
				DecimalSumProperty,
				CurrentPaymentTypeAndCurrencyProperty
			)
			.AddDependency
			(
				InitialSumInfoPropertyKey,
				m => m.CalcInitialSumInfo(),
				InitialSumProperty,
				CurrentPaymentTypeAndCurrencyProperty
			);

		/// <summary>
		/// Editing needs a selected item that is not external, whose payment type is not EXTERNAL
		/// processing, whose status is New, and that has no cash register.
		/// </summary>
		private static Boolean CalcCanEditPrepayItem(PrepayModelBase prepay)
		{
			return prepay.SelectedItem != null &&
			       !prepay.SelectedItem.IsExternal &&
			       prepay.SelectedItem.TypeAndCurrency.PaymentType.PaymentProcessingType !=
			       PaymentProcessingType.EXTERNAL &&
			       prepay.SelectedItem.Status == PaymentItemStatus.New &&
			       prepay.SelectedItem.CashRegister == null;
		}

		/// <summary>
		/// Any selected item bound to a cash register can be deleted whatever its status. Otherwise
		/// only New or Processed items can be deleted.
		/// </summary>
		private static Boolean CalcCanDeletePrepayItem(PrepayModelBase prepay)
		{
			if (prepay.SelectedItem == null)
				return false;
			if (prepay.SelectedItem.CashRegister != null)
				return true;
			switch (prepay.SelectedItem.Status)
			{
				case PaymentItemStatus.New:
				case PaymentItemStatus.Processed:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Processing is allowed only for an item without a cash register that is external, marked
		/// as processed externally, still New, and whose payment type is not EXTERNAL processing.
		/// Any failed check returns false.
		/// </summary>
		private static Boolean CalcProcessItem(PrepayModelBase prepay)
		{
			if (prepay.SelectedItem == null)
				return false;
			if (prepay.SelectedItem.CashRegister != null)
				return false;
			if (!prepay.SelectedItem.IsExternal)
				return false;
			if (!prepay.SelectedItem.IsProcessedExternally)
				return false;
			if (prepay.SelectedItem.Status != PaymentItemStatus.New)
				return false;
			if (prepay.SelectedItem.TypeAndCurrency.PaymentType.PaymentProcessingType ==
			    PaymentProcessingType.EXTERNAL)
				return false;
			return true;
		}

		/// <summary>
		/// Protected so derived trackers can reuse the same rule. Here it only requires a selected
		/// payment type and currency.
		/// </summary>
		protected static Boolean CanAddNonZeroPrepay(PrepayModelBase prepay)
		{
			if (prepay == null)
				throw new ArgumentNullException(nameof(prepay));

			return prepay.CurrentPaymentTypeAndCurrency != null;
		}

		#endregion

		/// <summary>
		/// Hands derived classes a wrapper over the shared base tracker, so their own dependencies
		/// are added on top of the base ones.
		/// </summary>
		protected static IDependenciesTrackerInheritanceWrapper<TDerived> GetWrapperFor<TDerived>()
			where TDerived : PrepayModelBase
		{
			return Tracker.GetWrapperFor<TDerived>();
		}

		/// <summary>
		/// Replaces the whole payment type list. If the current selection's payment type is no
		/// longer offered, the selection is cleared and the numpad's additional currency is reset,
		/// so no stale currency stays active.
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
		/// Returns the remaining amount to suggest, or null when the order has no undeleted
		/// products, is already fully covered, or the model is a DonationModel. For example, a
		/// total of 100 with 30 prepaid gives 70, while 100 prepaid gives null.
		/// </summary>
		private Decimal? CalcInitialSum()
		{
			if (!Services.Orders.HasNotDeletedProducts(Order))
				return null;

			if (OrderTotalSum <= DecimalSum)
				return null;

			if (this is DonationModel)
				return null;

			var toPay = OrderTotalSum - DecimalSum;

			// With an additional currency selected, the remainder is converted using that
			// currency's rate from CurrencyRates; otherwise it stays in the base currency.
			if (CurrentPaymentTypeAndCurrency != null && CurrentPaymentTypeAndCurrency.AdditionalCurrency != null)
			{
				return CurrencyHelper.GetSumInAdditionalCurrency(
					CurrentPaymentTypeAndCurrency.AdditionalCurrency.ConvertTo(),
					CurrencyRates[CurrentPaymentTypeAndCurrency.AdditionalCurrency],
					toPay);
			}
			return toPay;
		}

		/// <summary>
		/// Formats InitialSum with a currency sign, in the selected additional currency when there
		/// is one, and returns null when there is no suggested sum.
		/// </summary>
		private String CalcInitialSumInfo()
		{
			if (InitialSum == null)
				return null;

			if (CurrentPaymentTypeAndCurrency != null && CurrentPaymentTypeAndCurrency.AdditionalCurrency != null)
				return CurrencyHelper.MoneyToString(InitialSum.Value,
					CurrentPaymentTypeAndCurrency.AdditionalCurrency.ConvertTo(), showCurrency: true);

			return CurrencyHelper.MoneyToString(InitialSum.Value, showCurrency: true);
		}
	}
}
