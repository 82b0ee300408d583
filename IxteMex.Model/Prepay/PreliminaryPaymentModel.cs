/*
 * Models preliminary payments for a delivery order: Update loads the payment and prepay items, and
 * a shared Tracker keeps a set of read-only values in step with them. The derived values form a
 * chain: PaymentsWithChangeSum comes from Items, PaymentsWithoutChangeSum from DecimalSum and that
 * sum, ChangeSum from both plus the numpad entry, and CanPay and CanProcessItem read ChangeSum.
 * EditMode switches the calculations between editing the selected item and adding a new payment.
 * CanPay and CanProcessItem share the gate in CommonCanPay.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Prepay;
using IxteMex.Model.ValueInput;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using DeliveryAdditionalPaymentData = IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries.DeliveryAdditionalPaymentData;

namespace IxteMex.Model.Prepay {
	internal sealed class PreliminaryPaymentModel : PrepayModelBase, IPreliminaryPaymentModel {
		private static readonly IDependenciesTrackerInheritanceWrapper<PreliminaryPaymentModel> Tracker;

		private static readonly DependencyPropertyKey CanEditPreliminaryPaymentPropertyKey;
		public static readonly DependencyProperty CanEditPreliminaryPaymentProperty;

		public static readonly DependencyProperty EditModeProperty;

		private static readonly DependencyPropertyKey CanPayPropertyKey;
		public static readonly DependencyProperty CanPayProperty;

		private static readonly DependencyPropertyKey PaymentsWithChangeSumPropertyKey;
		public static readonly DependencyProperty PaymentsWithChangeSumProperty;

		private static readonly DependencyPropertyKey PaymentsWithoutChangeSumPropertyKey;
		public static readonly DependencyProperty PaymentsWithoutChangeSumProperty;

		private static readonly DependencyPropertyKey ChangeSumPropertyKey;
		public static readonly DependencyProperty ChangeSumProperty;

		/// <summary>
		/// Only passed out through AdditionalPaymentData; none of the calculations here read it.
		/// </summary>
		private readonly DeliveryAdditionalPaymentData deliveryAdditionalPaymentData;

		static PreliminaryPaymentModel() {
			CanEditPreliminaryPaymentPropertyKey = DependencyPropertyHelper<PreliminaryPaymentModel>.RegisterReadOnly(o => o.CanEditPreliminaryPayment, false);
			CanEditPreliminaryPaymentProperty = CanEditPreliminaryPaymentPropertyKey.DependencyProperty;

			EditModeProperty = DependencyPropertyHelper<PreliminaryPaymentModel>.Register(o => o.EditMode, false);
			CanPayPropertyKey = DependencyPropertyHelper<PreliminaryPaymentModel>.RegisterReadOnly(o => o.CanPay, false);
			CanPayProperty = CanPayPropertyKey.DependencyProperty;

			PaymentsWithChangeSumPropertyKey = DependencyPropertyHelper<PreliminaryPaymentModel>.RegisterReadOnly(o => o.PaymentsWithChangeSum, decimal.Zero);
			PaymentsWithChangeSumProperty = PaymentsWithChangeSumPropertyKey.DependencyProperty;

			PaymentsWithoutChangeSumPropertyKey = DependencyPropertyHelper<PreliminaryPaymentModel>.RegisterReadOnly(o => o.PaymentsWithoutChangeSum, decimal.Zero);
			PaymentsWithoutChangeSumProperty = PaymentsWithoutChangeSumPropertyKey.DependencyProperty;

			ChangeSumPropertyKey = DependencyPropertyHelper<PreliminaryPaymentModel>.RegisterReadOnly(o => o.ChangeSum, decimal.Zero);
			ChangeSumProperty = ChangeSumPropertyKey.DependencyProperty;

			// This path lets dependencies fire when the numpad's DecimalValue changes, not only
			// when the Numpad object is replaced.
			var numpadPath = ObjectPath.Create<PreliminaryPaymentModel>(o => o.Numpad);

			Tracker = GetWrapperFor<PreliminaryPaymentModel>()
				.AddDependency(CanEditPreliminaryPaymentPropertyKey, p => {
					if(p.SelectedItem != null && !p.SelectedItem.IsExternal
						&& p.SelectedItem.TypeAndCurrency.PaymentType.PaymentProcessingType != PaymentProcessingType.EXTERNAL) {
						if(p.Numpad.DecimalValue > decimal.Zero || p.SelectedItem.TypeAndCurrency.PaymentType.ZeroPreliminaryPaymentAllowed()) {
							return p.SelectedItem.Sum != p.Numpad.DecimalValue;
						}
					}

					return false;
				}, SelectedItemProperty, numpadPath.Combine(BaseDecimalValueInputModel.DecimalValueProperty))
				.AddDependency(CanPayPropertyKey, p => p.CalcCanPay(), EditModeProperty, ObjectPath.Create<PrepayModelBase>(prepay => prepay.Items), 
					DecimalSumProperty, ChangeSumProperty, numpadPath.Combine(BaseDecimalValueInputModel.DecimalValueProperty), OrderTotalSumProperty, CurrentPaymentTypeAndCurrencyProperty, ObjectPath.Create<PrepayModelBase>(_ => ModelFactory.GroupSettings).Combine(GroupSettingsModel.IsWaiterStationProperty))
				.AddDependency(PaymentsWithChangeSumPropertyKey, p => p.CalcPaymentsWithChangeSum(), ObjectPath.Create<PrepayModelBase>(prepay => prepay.Items))
				.AddDependency(PaymentsWithoutChangeSumPropertyKey, p => p.CalcPaymentsWithoutChangeSum(), DecimalSumProperty, PaymentsWithChangeSumProperty)
				.AddDependency(ChangeSumPropertyKey, p => p.CalcChangeSum(), EditModeProperty, CurrentPaymentTypeAndCurrencyProperty, OrderTotalSumProperty, numpadPath.Combine(BaseDecimalValueInputModel.DecimalValueProperty), PaymentsWithChangeSumProperty, PaymentsWithoutChangeSumProperty)
				.OverrideDependency<bool>(CanAddPrepayPropertyKey, (p, _) => CalcCanAddPreliminaryItem(p), CanEditPreliminaryPaymentProperty, EditModeProperty)
				.OverrideDependency<decimal?>(InitialSumPropertyKey, (p, calcInitialSumBase) => p.EditMode ? p.CalcInitialEditSum() : calcInitialSumBase.Invoke(), SelectedItemProperty, EditModeProperty)
				.OverrideDependency<bool>(CanProcessItemPropertyKey, (p, baseFunc) => p.CalcCanProcessItem(baseFunc), CanEditPreliminaryPaymentProperty, EditModeProperty, ChangeSumProperty, SelectedItemProperty);
		}

		/// <summary>
		/// In edit mode adding means saving an edit, so it follows CanEditPreliminaryPayment;
		/// otherwise the numpad must be positive or the current type must allow a zero preliminary
		/// payment.
		/// </summary>
		private static bool CalcCanAddPreliminaryItem(PreliminaryPaymentModel p) {
			if(p.EditMode)
				return p.CanEditPreliminaryPayment;
			return CanAddNonZeroPrepay(p) && (p.Numpad.DecimalValue > decimal.Zero || p.CurrentPaymentTypeAndCurrency != null && p.CurrentPaymentTypeAndCurrency.PaymentType.ZeroPreliminaryPaymentAllowed());
		}

		private decimal? CalcInitialEditSum() {
			if(SelectedItem == null)
				return null;
			
			if( !Services.Orders.HasNotDeletedProducts(Order))
				return null;
			decimal debt = OrderTotalSum;
			// DecimalSum minus the selected item's sum is what the other items cover; example:
			// total 100, DecimalSum 80, selected 30 leaves 50 from the others, so 50 is suggested,
			// and null when the others already reach the total.
			return debt > (DecimalSum - SelectedItem.Sum) ? debt - (DecimalSum - SelectedItem.Sum) : null;
		}

		public PreliminaryPaymentModel(IDeliveryOrderBuilder order, DeliveryAdditionalPaymentData deliveryAdditionalPaymentData, OrganizationDetailsInfo organizationDetailsInfo, bool showGuestPrepays) : base(order, showGuestPrepays) {
			if(order == null)
				throw new ArgumentNullException(nameof(order));
			this.deliveryAdditionalPaymentData = deliveryAdditionalPaymentData;
			OrganizationDetailsInfo = organizationDetailsInfo;
			// Tracking starts only after the additional data and organization details are
			// assigned.
			StartTracking<PreliminaryPaymentModel>(Tracker);
		}

		/// <summary>
		/// Rebuilds Items from preliminary, externally unprocessed and deposit payment items, which
		/// get no cash register, followed by visible prepay items; guest prepays are left out
		/// unless ShowGuestPrepays is set. It also clears EditMode and the numpad entry.
		/// </summary>
		public override void Update(bool resetCurrentSum = true) {
			base.Update(resetCurrentSum);
			var prepays = Order.GetPaymentItems().Where(p => p.IsPreliminary || p.IsExternalNonProcessedInternally() || p.Status == PaymentItemStatus.DEPOSIT).Select(item => PrepayItemModel.Create(item, null));
			var prepayments = Order.GetPrepayItems().Where(item => item.IsVisibleInPrepayments() && (ShowGuestPrepays || !item.GuestId.HasValue)).Select(item => PrepayItemModel.Create(item, item.CashRegister));
			EditMode = false;
			ItemsInternal.Set(prepays.Concat(prepayments));
			Numpad.SetValue(decimal.Zero);
			// An existing selection is kept; an empty one falls to the first item, or stays null
			// when there are no items.
			if(SelectedItem == null)
				SelectedItem = Items.FirstOrDefault();
		}

		public override bool CanEditItems {
			get {return true;}
		}

		public DeliveryAdditionalPaymentData AdditionalPaymentData {
			get {return deliveryAdditionalPaymentData;}
		}

		public bool CanEditPreliminaryPayment {
			get {return (bool)GetValue(CanEditPreliminaryPaymentProperty);}
		}

		public bool EditMode {
			get {return (bool)GetValue(EditModeProperty);}
			set {SetValue(EditModeProperty, value);}
		}

		public bool CanPay {
			get {return (bool)GetValue(CanPayProperty);}
		}

		public decimal PaymentsWithChangeSum {
			get { return (decimal)GetValue(PaymentsWithChangeSumProperty); }
		}

		public decimal PaymentsWithoutChangeSum {
			get { return (decimal)GetValue(PaymentsWithoutChangeSumProperty); }
		}

		public decimal ChangeSum {
			get { return (decimal)GetValue(ChangeSumProperty); }
		}

		private decimal CalcPaymentsWithChangeSum() {
			return Items.Where(pi => pi.CanGiveChange).Sum(pi => pi.Sum);
		}

		private decimal CalcPaymentsWithoutChangeSum() {
			// The part of DecimalSum that cannot be returned as change.
			return DecimalSum - PaymentsWithChangeSum;
		}

		/// <summary>
		/// Example: with change 60, without change 50 and total 100, sum is 60 - (100 - 50) = 10,
		/// and edit mode returns that 10. Outside edit mode, a numpad entry of 20 makes it 30,
		/// capped at 60, or at 80 when the type displays change. A negative result becomes zero.
		/// </summary>
		private decimal CalcChangeSum() {
			decimal sum = PaymentsWithChangeSum - (OrderTotalSum - PaymentsWithoutChangeSum);

			if(EditMode) {
				return sum > 0 ? sum : decimal.Zero;
			}

			sum += Numpad.DecimalValue;
			var max = PaymentsWithChangeSum;
			if(CurrentPaymentTypeAndCurrency != null && CurrentPaymentTypeAndCurrency.PaymentType.CanDisplayChange)
				max += Numpad.DecimalValue;

			return sum > 0 ? Math.Min(sum, max) : decimal.Zero;
		}

		private bool CommonCanPay() {
			if(EditMode)
				return false;
			// A waiter station never pays or processes here.
			if(ModelFactory.GroupSettings.IsWaiterStation)
				return false;
			return Services.Orders.HasNotDeletedProducts(Order);
		}

		private bool CalcCanPay() {
			if(!CommonCanPay()) return false;

			decimal total = OrderTotalSum;
			// What stays paid after change is returned must not exceed the order total.
			if(DecimalSum + Numpad.DecimalValue - ChangeSum > total)
				return false;

			// Rejects an entry that would come back entirely as change.
			if(Numpad.DecimalValue == ChangeSum && ChangeSum != decimal.Zero && CurrentPaymentTypeAndCurrency != null && CurrentPaymentTypeAndCurrency.PaymentType.CanDisplayChange) return false;

			// Change that would use up the single change-giving item, or the whole new entry when
			// no item gives change, blocks payment.
			if(ChangeSum != decimal.Zero) {
				var items = Items.Where(pi => pi.CanGiveChange).ToArray();
				if(items.Length == 1) {
					if(items[0].Sum - ChangeSum == decimal.Zero) return false;
				} else if(items.Length == 0 && CurrentPaymentTypeAndCurrency != null && CurrentPaymentTypeAndCurrency.PaymentType.CanGiveChange) {
					if(Numpad.DecimalValue - ChangeSum == decimal.Zero)
						return false;
				}
			}

			// Payment is possible when an item has no cash register, is not processed externally,
			// is not a deposit and its type allows prepay, or when the numpad holds a positive
			// amount of such a type.
			if(Items.Any(prepay => prepay.CashRegister == null
				&& !prepay.IsProcessedExternally
				&& prepay.TypeAndCurrency.PaymentType.IsPrepayAllowed()
				&& prepay.Status != PaymentItemStatus.DEPOSIT)) {
				return true;
			}
			
			if(Numpad.DecimalValue > 0
				&& CurrentPaymentTypeAndCurrency != null
				&& CurrentPaymentTypeAndCurrency.PaymentType.IsPrepayAllowed())
			{
				return true;
			}

			return false;
		}

		private bool CalcCanProcessItem(Func<bool> baseFunc) {
			if( !CommonCanPay())
				return false;
			if(SelectedItem == null)
				return false;
			if(SelectedItem.TypeAndCurrency.PaymentType.PaymentProcessingType == PaymentProcessingType.EXTERNAL)
				return false;
			// Only preliminary items need the extra checks below; others follow the base rule.
			if( !SelectedItem.IsPreliminary)
				return baseFunc();
			if( !Services.Config.AllowPrepayPreliminaryPayments)
				return false;
			if(ModelFactory.GroupSettings.AllowFiscalGroupOverride == FiscalGroupOverrideType.COOKING_PLACE_TYPE)
				return false;
			if(!SelectedItem.TypeAndCurrency.PaymentType.IsPrepayAllowed())
				return false;
			if(!SelectedItem.TypeAndCurrency.PaymentType.CanGiveChange)
				return SelectedItem.Sum + Order.ProcessedPaymentsSum() <= OrderTotalSum;
			// A change-giving item must cover more than the change it returns.
			return SelectedItem.Sum > ChangeSum;
		}
	}
}
