/*
 * Backs editing of the payments of an already closed order. The amount due is the order's result
 * sum minus its prepayment. That amount is split across a list of payment item models, and the
 * currently selected item's sum is edited through a numpad input model. Selecting an item marks it
 * selected and loads the numpad with the item's limits, currency and value. Entering a sum writes
 * it to the item, converting between the item's currency and the default currency, then recomputes
 * the totals. Every change to the list or to a sum ends in UpdateModel, which refreshes
 * TotalPayIn, the remaining-due text and the two enabling flags. A sorted view orders the items by
 * payment kind for display.
 */
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Common;
using Brarovo.Data;
using Brarovo.Framework;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;
using IxteMex.Model.Payment.PaymentsModel;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Common.ObjectPaths;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace IxteMex.Model.Payment
{
	internal sealed class EditClosedOrderPaymentsModel : DisposableModelBase<EditClosedOrderPaymentsModel>, IEditClosedOrderPaymentsModel, IDisposable
	{
		/// <summary>
		/// Ranks payment items for the sorted view: card, cash, prepay, credit, bonus, write-off,
		/// external, then every other kind. Any kind or item type without a rank throws, so a new
		/// PaymentKind needs a case here.
		/// </summary>
		private sealed class PaymentItemsComparer : IComparer<IPaymentItemBaseModel>
		{
			public int Compare(IPaymentItemBaseModel x, IPaymentItemBaseModel y)
			{
				// Only the ranks are compared; for example, cash (2) against card (1) gives a
				// positive result, so the card item sorts first.
				return EditClosedOrderPaymentsModel.PaymentItemsComparer.GetRank(x).CompareTo(EditClosedOrderPaymentsModel.PaymentItemsComparer.GetRank(y));
			}

			private static int GetRank(IPaymentItemBaseModel item)
			{
				IPaymentItemModel iPaymentItemModel = item as IPaymentItemModel;
				if (iPaymentItemModel != null)
				{
					switch (iPaymentItemModel.Kind)
					{
					case PaymentKind.Card:
						return 1;
					case PaymentKind.Cash:
						return 2;
					case PaymentKind.Prepay:
						return 3;
					case PaymentKind.Credit:
						return 4;
					case PaymentKind.WriteOff:
						return 6;
					case PaymentKind.ExternalNonProcessed:
					case PaymentKind.ExternalProcessed:
						return 7;
					case PaymentKind.Payment:
					case PaymentKind.Automatic:
					case PaymentKind.Preliminary:
					case PaymentKind.Donation:
						return 8;
					default:
						throw new UnsupportedEnumValueException<PaymentKind>(iPaymentItemModel.Kind);
					}
				}
				else
				{
					// Bonus items are not IPaymentItemModel, so they are checked separately and
					// placed between credit (4) and write-off (6).
					if (item is IBonusItemModel)
					{
						return 5;
					}
					throw new ArgumentOutOfRangeException("item", item.GetType().Name, "Unsupported payment item model type.");
				}
			}
		}

		/// <summary>
		/// Sorted, read-only view over a composite collection whose only source is PaymentItems. It
		/// is registered with AddDisposable, so it is released together with this model.
		/// </summary>
		private readonly ReadOnlySortingObservableCollection<IPaymentItemBaseModel> paymentItemsWrapper;

		/// <summary>
		/// Backing list of the payment items; the add and remove methods change it only inside
		/// InTransaction blocks.
		/// </summary>
		private readonly ObservableCollectionEx<IPaymentItemModel> paymentItems = new ObservableCollectionEx<IPaymentItemModel>();

		/// <summary>
		/// Recomputes CurrentPaymentTypeAndCurrency whenever CurrentPaymentItem changes; it is
		/// wired up in the static constructor.
		/// </summary>
		private static readonly DependenciesTracker<EditClosedOrderPaymentsModel> Tracker;

		public static readonly DependencyProperty CurrentPaymentItemProperty;

		public static readonly DependencyProperty CurrentPaymentInfoProperty;

		/// <summary>
		/// Each read-only property has a private key so that only this class can set it; the public
		/// DependencyProperty is taken from the key.
		/// </summary>
		private static readonly DependencyPropertyKey TotalSumPropertyKey;

		public static readonly DependencyProperty TotalSumProperty;

		private static readonly DependencyPropertyKey TotalPayInPropertyKey;

		public static readonly DependencyProperty TotalPayInProperty;

		private static readonly DependencyPropertyKey PayInSumPropertyKey;

		public static readonly DependencyProperty PayInSumProperty;

		private static readonly DependencyPropertyKey CanApplyPaymentChangesPropertyKey;

		public static readonly DependencyProperty CanApplyPaymentChangesProperty;

		private static readonly DependencyPropertyKey IsNumpadEnabledPropertyKey;

		public static readonly DependencyProperty IsNumpadEnabledProperty;

		private static readonly DependencyPropertyKey CurrentPaymentTypeAndCurrencyPropertyKey;

		public static readonly DependencyProperty CurrentPaymentTypeAndCurrencyProperty;

		/// <summary>
		/// Filled once in the constructor. The indexer lookups in SetExactSum, SetCurrentItemSum
		/// and CalcPayInSum throw if an item's currency has no entry here.
		/// </summary>
		public IReadOnlyDictionary<IAdditionalCurrency, decimal> CurrencyRates
		{
			get;
			private set;
		}

		public IBaseOrder Order
		{
			get;
			private set;
		}

		public int OrderNumber
		{
			get;
			private set;
		}

		public DateTime OrderOpenTime
		{
			get;
			private set;
		}

		public string OrderWaiter
		{
			get;
			private set;
		}

		public int OrderTable
		{
			get;
			private set;
		}

		public IMoneyValueInputModel SumNumpadState
		{
			get;
			private set;
		}

		public IReadOnlyObservableCollection<IPaymentItemModel> PaymentItems
		{
			get
			{
				return this.paymentItems.ReadOnlyView;
			}
		}

		public IReadOnlyObservableCollection<IPaymentItemBaseModel> PaymentItemsWrapper
		{
			get
			{
				return this.paymentItemsWrapper;
			}
		}

		/// <summary>
		/// Setting this runs OnCurrentPaymentItemChanged through the registered callback, and it
		/// also triggers the tracker recalculation of CurrentPaymentTypeAndCurrency.
		/// </summary>
		public IPaymentItemModel CurrentPaymentItem
		{
			get
			{
				return (IPaymentItemModel)base.GetValue(EditClosedOrderPaymentsModel.CurrentPaymentItemProperty);
			}
			set
			{
				base.SetValue(EditClosedOrderPaymentsModel.CurrentPaymentItemProperty, value);
			}
		}

		/// <summary>
		/// Registered without a change callback, and nothing in this class sets it.
		/// </summary>
		public IPaymentItemModel CurrentPaymentInfo
		{
			get
			{
				return (IPaymentItemModel)base.GetValue(EditClosedOrderPaymentsModel.CurrentPaymentInfoProperty);
			}
			set
			{
				base.SetValue(EditClosedOrderPaymentsModel.CurrentPaymentInfoProperty, value);
			}
		}

		public decimal TotalSum
		{
			get
			{
				return (decimal)base.GetValue(EditClosedOrderPaymentsModel.TotalSumProperty);
			}
			private set
			{
				base.SetValue(EditClosedOrderPaymentsModel.TotalSumPropertyKey, value);
			}
		}

		public decimal TotalPayIn
		{
			get
			{
				return (decimal)base.GetValue(EditClosedOrderPaymentsModel.TotalPayInProperty);
			}
			private set
			{
				base.SetValue(EditClosedOrderPaymentsModel.TotalPayInPropertyKey, value);
			}
		}

		/// <summary>
		/// Remaining amount due, clamped at zero and formatted as money, in the current item's
		/// additional currency when it has one.
		/// </summary>
		public string PayInSum
		{
			get
			{
				return (string)base.GetValue(EditClosedOrderPaymentsModel.PayInSumProperty);
			}
			private set
			{
				base.SetValue(EditClosedOrderPaymentsModel.PayInSumPropertyKey, value);
			}
		}

		/// <summary>
		/// True only when the entered total equals the amount due and no item has a zero sum.
		/// </summary>
		public bool CanApplyPaymentChanges
		{
			get
			{
				return (bool)base.GetValue(EditClosedOrderPaymentsModel.CanApplyPaymentChangesProperty);
			}
			private set
			{
				base.SetValue(EditClosedOrderPaymentsModel.CanApplyPaymentChangesPropertyKey, value);
			}
		}

		public bool IsNumpadEnabled
		{
			get
			{
				return (bool)base.GetValue(EditClosedOrderPaymentsModel.IsNumpadEnabledProperty);
			}
			private set
			{
				base.SetValue(EditClosedOrderPaymentsModel.IsNumpadEnabledPropertyKey, value);
			}
		}

		/// <summary>
		/// Has no setter; its value comes only from the tracker through
		/// CalcCurrentPaymentTypeAndCurrency.
		/// </summary>
		public PaymentTypeAndCurrency CurrentPaymentTypeAndCurrency
		{
			get
			{
				return (PaymentTypeAndCurrency)base.GetValue(EditClosedOrderPaymentsModel.CurrentPaymentTypeAndCurrencyProperty);
			}
		}

		public EditClosedOrderPaymentsModel(IBaseOrder order, IMoneyValueInputModel numpadModel)
		{
			if (order == null)
			{
				throw new ArgumentNullException("order");
			}
			if (numpadModel == null)
			{
				throw new ArgumentNullException("numpadModel");
			}
			this.Order = order;
			this.SumNumpadState = numpadModel;
			this.OrderNumber = order.Number;
			this.OrderOpenTime = order.OpenTime;
			this.OrderWaiter = ((order.Waiter != null) ? order.Waiter.Name : string.Empty);
			// Uses the number of the order's first table.
			this.OrderTable = order.Tables.First.Num;
			// Amount left to distribute: for example, a result sum of 1000 with 200 prepaid gives
			// a TotalSum of 800.
			this.TotalSum = Services.Orders.GetResultSum(order, null, null, null) - order.GetPrepaySum();
			// Copies the rates that are current (or fixed for this order) into a dictionary at
			// construction; later rate changes are not picked up by this model.
			this.CurrencyRates = Enumerable.ToDictionary<KeyValuePair<IAdditionalCurrency, decimal>, IAdditionalCurrency, decimal>(Services.CurrencyRates.GetCurrentOrFixedCurrencyRates(order), (KeyValuePair<IAdditionalCurrency, decimal> p) => p.Key, (KeyValuePair<IAdditionalCurrency, decimal> p) => p.Value);
			// Wraps PaymentItems in a composite collection, sorts it with PaymentItemsComparer,
			// and registers both the composite and the sorted view for disposal.
			this.paymentItemsWrapper = base.AddDisposable<ReadOnlySortingObservableCollection<IPaymentItemBaseModel>>(ReadOnlySortingObservableCollection<IPaymentItemBaseModel>.Create<CompositeCollectionEx<IPaymentItemBaseModel>>(base.AddDisposable<CompositeCollectionEx<IPaymentItemBaseModel>>(new CompositeCollectionEx<IPaymentItemBaseModel>(new IReadOnlyList<IPaymentItemBaseModel>[]
			{
				this.PaymentItems
			})), new EditClosedOrderPaymentsModel.PaymentItemsComparer()));
			// Starts after all fields are assigned, because the tracker reads CurrentPaymentItem
			// from this instance.
			base.StartTracking<EditClosedOrderPaymentsModel>(EditClosedOrderPaymentsModel.Tracker);
		}

		/// <summary>
		/// The order of registration matters: each key is created before its DependencyProperty is
		/// read from it. The tracker comes last because it references
		/// CurrentPaymentTypeAndCurrencyPropertyKey and CurrentPaymentItemProperty, which are still
		/// null until they are assigned above.
		/// </summary>
		static EditClosedOrderPaymentsModel()
		{
			EditClosedOrderPaymentsModel.CurrentPaymentItemProperty = ModelBase<EditClosedOrderPaymentsModel>.Register<IPaymentItemModel>((EditClosedOrderPaymentsModel o) => o.CurrentPaymentItem, new Action<EditClosedOrderPaymentsModel, DpChangedEventArgs<IPaymentItemModel>>(EditClosedOrderPaymentsModel.CurrentPaymentItemChanged_UpdateCache));
			EditClosedOrderPaymentsModel.CurrentPaymentInfoProperty = ModelBase<EditClosedOrderPaymentsModel>.Register<IPaymentItemModel>((EditClosedOrderPaymentsModel o) => o.CurrentPaymentInfo);
			EditClosedOrderPaymentsModel.TotalSumPropertyKey = ModelBase<EditClosedOrderPaymentsModel>.RegisterReadOnly<decimal>((EditClosedOrderPaymentsModel o) => o.TotalSum);
			EditClosedOrderPaymentsModel.TotalSumProperty = EditClosedOrderPaymentsModel.TotalSumPropertyKey.DependencyProperty;
			EditClosedOrderPaymentsModel.TotalPayInPropertyKey = ModelBase<EditClosedOrderPaymentsModel>.RegisterReadOnly<decimal>((EditClosedOrderPaymentsModel o) => o.TotalPayIn);
			EditClosedOrderPaymentsModel.TotalPayInProperty = EditClosedOrderPaymentsModel.TotalPayInPropertyKey.DependencyProperty;
			EditClosedOrderPaymentsModel.PayInSumPropertyKey = ModelBase<EditClosedOrderPaymentsModel>.RegisterReadOnly<string>((EditClosedOrderPaymentsModel o) => o.PayInSum);
			EditClosedOrderPaymentsModel.PayInSumProperty = EditClosedOrderPaymentsModel.PayInSumPropertyKey.DependencyProperty;
			EditClosedOrderPaymentsModel.CanApplyPaymentChangesPropertyKey = ModelBase<EditClosedOrderPaymentsModel>.RegisterReadOnly<bool>((EditClosedOrderPaymentsModel o) => o.CanApplyPaymentChanges);
			EditClosedOrderPaymentsModel.CanApplyPaymentChangesProperty = EditClosedOrderPaymentsModel.CanApplyPaymentChangesPropertyKey.DependencyProperty;
			EditClosedOrderPaymentsModel.IsNumpadEnabledPropertyKey = ModelBase<EditClosedOrderPaymentsModel>.RegisterReadOnly<bool>((EditClosedOrderPaymentsModel o) => o.IsNumpadEnabled);
			EditClosedOrderPaymentsModel.IsNumpadEnabledProperty = EditClosedOrderPaymentsModel.IsNumpadEnabledPropertyKey.DependencyProperty;
			EditClosedOrderPaymentsModel.CurrentPaymentTypeAndCurrencyPropertyKey = ModelBase<EditClosedOrderPaymentsModel>.RegisterReadOnly<PaymentTypeAndCurrency>((EditClosedOrderPaymentsModel o) => o.CurrentPaymentTypeAndCurrency);
			EditClosedOrderPaymentsModel.CurrentPaymentTypeAndCurrencyProperty = EditClosedOrderPaymentsModel.CurrentPaymentTypeAndCurrencyPropertyKey.DependencyProperty;
			EditClosedOrderPaymentsModel.Tracker = new DependenciesTracker<EditClosedOrderPaymentsModel>().AddDependency(EditClosedOrderPaymentsModel.CurrentPaymentTypeAndCurrencyPropertyKey, new Func<EditClosedOrderPaymentsModel, PaymentTypeAndCurrency>(EditClosedOrderPaymentsModel.CalcCurrentPaymentTypeAndCurrency), EditClosedOrderPaymentsModel.CurrentPaymentItemProperty);
		}

		/// <summary>
		/// A null current item yields a null type and a null currency; an item without CurrencyInfo
		/// yields its type with a null currency.
		/// </summary>
		private static PaymentTypeAndCurrency CalcCurrentPaymentTypeAndCurrency(EditClosedOrderPaymentsModel model)
		{
			return PaymentTypeAndCurrency.Create((model.CurrentPaymentItem != null) ? model.CurrentPaymentItem.Type : null, (model.CurrentPaymentItem != null && model.CurrentPaymentItem.Item.CurrencyInfo != null) ? model.CurrentPaymentItem.Item.CurrencyInfo.Currency : null);
		}

		private void OnCurrentPaymentItemChanged(DpChangedEventArgs<IPaymentItemModel> e)
		{
			// Only the newly selected item ends up with IsSelected true; all the others are
			// cleared.
			foreach (IPaymentItemModel current in this.PaymentItems)
			{
				IPaymentItemBaseModel itemModel = current;
				bool isSelected;
				if (itemModel != e.NewValue)
				{
					isSelected = false;
				}
				else
				{
					isSelected = true;
				}
				itemModel.IsSelected = isSelected;
			}
			// With no selection, for example after the last item is removed, the numpad keeps its
			// previous limits and value.
			if (e.NewValue == null)
			{
				return;
			}
			// The numpad works in the item's own currency: it shows CurrencyInfo.Sum when that
			// exists, otherwise the default-currency Sum.
			decimal decimalValue = (e.NewValue.Item.CurrencyInfo != null) ? e.NewValue.Item.CurrencyInfo.Sum : e.NewValue.Sum;
			this.SumNumpadState.MinValue = e.NewValue.Item.GetEffectiveMinSum();
			this.SumNumpadState.MaxValue = e.NewValue.Item.GetEffectiveMaxSum();
			this.SumNumpadState.SetAdditionalCurrency((e.NewValue.Item.CurrencyInfo != null) ? e.NewValue.Item.CurrencyInfo.Currency : null);
			// If CoerceSum returns a different value, the difference is logged. Only the numpad
			// receives the corrected value; the item's sums are not written here.
			decimal coercedSum = e.NewValue.Item.CoerceSum(decimalValue);
			if (coercedSum != decimalValue)
			{
				base.Log.Warn(string.Format("PaymentSum ({0}) was corrected to {1} for payment {2}", decimalValue, coercedSum, e.NewValue.Type));
			}
			this.SumNumpadState.SetValue(coercedSum);
		}

		/// <summary>
		/// The value is taken in the current item's currency, as entered on the numpad; the
		/// conversion to the default currency happens in SetCurrentItemSum.
		/// </summary>
		public void SetCurrentSum(decimal value)
		{
			this.SetCurrentItemSum(value, null);
		}

		/// <summary>
		/// Fills the current item with whatever is still due. Example: TotalSum 800 and TotalPayIn
		/// 500, of which the current item holds 100, gives 800 − 500 + 100 = 400. Does nothing when
		/// there is no selection or the order is already covered.
		/// </summary>
		public void SetExactSum()
		{
			if (this.CurrentPaymentItem == null || this.TotalPayIn >= this.TotalSum)
			{
				return;
			}
			decimal numpadSum = this.TotalSum - this.TotalPayIn + this.CurrentPaymentItem.Sum;
			IAdditionalCurrency additionalCurrency = (this.CurrentPaymentItem.Item.CurrencyInfo != null) ? this.CurrentPaymentItem.Item.CurrencyInfo.Currency : null;
			decimal exactSum = numpadSum;
			// For a foreign-currency item the numpad value is converted. exactSum keeps the
			// default-currency figure, so Sum is set to it directly rather than converted back
			// from the rounded foreign amount.
			if (additionalCurrency != null)
			{
				numpadSum = CurrencyHelper.GetSumInAdditionalCurrency(additionalCurrency.ConvertTo(), this.CurrencyRates[additionalCurrency], numpadSum);
			}
			this.SetCurrentItemSum(numpadSum, new decimal?(exactSum));
		}

		private void SetCurrentItemSum(decimal value, decimal? exactSumInDefaultCurrency)
		{
			if (this.CurrentPaymentItem == null)
			{
				base.Log.Warn("Payment type must be set before setting a sum.");
				return;
			}
			// Without an additional currency the value is already in the default currency and goes
			// straight into Sum.
			if (this.CurrentPaymentItem.Item.CurrencyInfo == null || this.CurrentPaymentItem.Item.CurrencyInfo.Currency == null)
			{
				this.CurrentPaymentItem.Item.Sum = value;
			}
			else
			{
				this.CurrentPaymentItem.Item.CurrencyInfo.Sum = value;
				// The foreign amount goes to CurrencyInfo.Sum. Sum receives the exact
				// default-currency figure when one is given, otherwise the value converted with
				// the stored rate.
				this.CurrentPaymentItem.Item.Sum = (exactSumInDefaultCurrency.HasValue ? exactSumInDefaultCurrency.Value : CurrencyHelper.GetSumInCurrentCurrency(this.CurrencyRates[this.CurrentPaymentItem.Item.CurrencyInfo.Currency], value));
			}
			// Runs before the sum is read back, so the numpad comparison below sees the item's
			// refreshed sums.
			this.CurrentPaymentItem.UpdateSums();
			decimal itemSum = (this.CurrentPaymentItem.Item.CurrencyInfo != null) ? this.CurrentPaymentItem.Item.CurrencyInfo.Sum : this.CurrentPaymentItem.Item.Sum;
			// The numpad is pushed only when it differs from the sum the item now holds in its own
			// currency.
			if (this.SumNumpadState.DecimalValue != itemSum)
			{
				this.SumNumpadState.SetValue(itemSum);
			}
			// Totals and flags must be recomputed after every sum change; otherwise
			// CanApplyPaymentChanges and PayInSum go stale.
			this.UpdateModel();
		}

		public void AddPaymentItem(IPaymentItem paymentItem)
		{
			// Looks for an existing item of the same type and currency; only kinds and types
			// allowed a single entry can match.
			IPaymentItemModel paymentItemFiltered = this.GetPaymentItemFiltered(paymentItem.Type, (paymentItem.CurrencyInfo != null) ? paymentItem.CurrencyInfo.Currency : null);
			if (this.CurrentPaymentItem != null && this.CurrentPaymentItem == paymentItemFiltered)
			{
				return;
			}
			// An empty current item that is not a prepayment is dropped before the new one is
			// added, so unused selections do not pile up with zero sums.
			if (this.CurrentPaymentItem != null && this.CurrentPaymentItem.Kind != PaymentKind.Prepay && this.CurrentPaymentItem.Sum == 0m)
			{
				this.RemovePaymentItemModel(this.CurrentPaymentItem, true);
			}
			// The factory builds the item model; AddPaymentItemModel then selects it and updates
			// the totals.
			this.AddPaymentItemModel(ModelFactoryBase.Instance.GetPaymentItem(paymentItem));
		}

		private void AddPaymentItemModel(IPaymentItemModel model)
		{
			// Adding the item and selecting it happen in one transaction on the list; UpdateModel
			// runs only after the transaction closes.
			using (this.paymentItems.InTransaction())
			{
				this.paymentItems.Add(model);
				this.CurrentPaymentItem = model;
			}
			this.UpdateModel();
		}

		/// <summary>
		/// After removal the last remaining item becomes current, or null if the list is empty.
		/// Passing false for needUpdateModel leaves the recalculation to the caller, as
		/// AddPaymentItem does before adding.
		/// </summary>
		public void RemovePaymentItemModel(IPaymentItemModel model, bool needUpdateModel = true)
		{
			using (this.paymentItems.InTransaction())
			{
				this.paymentItems.Remove(model);
				this.CurrentPaymentItem = Enumerable.LastOrDefault<IPaymentItemModel>(this.paymentItems);
			}
			if (needUpdateModel)
			{
				this.UpdateModel();
			}
		}

		private void UpdateModel()
		{
			// Sums the default-currency Sum of each item, whatever currency the item was entered
			// in.
			this.TotalPayIn = Enumerable.Sum<IPaymentItemModel>(this.PaymentItems, (IPaymentItemModel p) => p.Sum);
			this.PayInSum = this.CalcPayInSum();
			// Example: with TotalSum 800, items of 300 and 500 enable applying, while items of
			// 300, 500 and 0 do not, because one sum is zero.
			this.CanApplyPaymentChanges = (this.TotalSum == this.TotalPayIn && Enumerable.All<IPaymentItemModel>(this.PaymentItems, (IPaymentItemModel i) => i.Sum != 0m));
			// The numpad is enabled only while at least one item exists.
			this.IsNumpadEnabled = Enumerable.Any<IPaymentItemModel>(this.PaymentItems);
		}

		private string CalcPayInSum()
		{
			// An overpayment shows as zero remaining rather than a negative amount.
			decimal remainingSum = this.TotalSum - this.TotalPayIn;
			if (remainingSum < 0m)
			{
				remainingSum = 0m;
			}
			// Without a current item or an additional currency, the remaining amount is formatted
			// in the default currency.
			if (this.CurrentPaymentItem == null || this.CurrentPaymentItem.Item.CurrencyInfo == null || this.CurrentPaymentItem.Item.CurrencyInfo.Currency == null)
			{
				return CurrencyHelper.MoneyToString(remainingSum);
			}
			IAdditionalCurrency currency = this.CurrentPaymentItem.Item.CurrencyInfo.Currency;
			CurrencyEntity currencyEntity = currency.ConvertTo();
			return CurrencyHelper.MoneyToString(CurrencyHelper.GetSumInAdditionalCurrency(currencyEntity, this.CurrencyRates[currency], remainingSum), currencyEntity);
		}

		/// <summary>
		/// Throws on a null payment type. Payment, write-off and the external kinds are excluded
		/// from matching, as are types that support multiple items.
		/// </summary>
		private IPaymentItemModel GetPaymentItemFiltered(IPaymentType paymentType, IAdditionalCurrency currency)
		{
			if (paymentType == null)
			{
				throw new ArgumentNullException("paymentType");
			}
			return Enumerable.FirstOrDefault<IPaymentItemModel>(this.PaymentItems, (IPaymentItemModel p) => p.Kind.NotIn(PaymentKind.Payment, PaymentKind.WriteOff, PaymentKind.ExternalNonProcessed, PaymentKind.ExternalProcessed) && !p.Type.IsMultipleItemsSupported() && p.Item.IsSameTypeAndCurrency(paymentType, currency));
		}

		/// <summary>
		/// Static adapter required by the property registration; it forwards the change to the
		/// instance handler.
		/// </summary>
		private static void CurrentPaymentItemChanged_UpdateCache(EditClosedOrderPaymentsModel self, DpChangedEventArgs<IPaymentItemModel> e)
		{
			self.OnCurrentPaymentItemChanged(e);
		}
	}
}
