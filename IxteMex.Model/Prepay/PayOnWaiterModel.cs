/*
 * Works out how much a waiter still has to pay on an order and builds a read-only info text for
 * it. The static constructor registers InfoText and sets up the shared Tracker, which recomputes
 * InitialSum through CalcInitialSum and InfoText through CalcInfoText whenever OrderTotalSum or
 * InitialSum changes. Each instance starts tracking in its constructor, so both values follow the
 * base model's properties without being set directly.
 */
using System;
using System.Linq.Expressions;
using System.Windows;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Localization.Resources;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Prepay;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Common.ObjectPaths;

namespace IxteMex.Model.Prepay {
	internal sealed class PayOnWaiterModel : PrepayModelBase, IPayOnWaiterModel {
		private static readonly IDependenciesTrackerInheritanceWrapper<PayOnWaiterModel> Tracker;

		static PayOnWaiterModel() {
			InfoTextPropertyKey = DependencyPropertyHelper<PayOnWaiterModel>.RegisterReadOnly(o => o.InfoText, (string)null);
			InfoTextProperty = InfoTextPropertyKey.DependencyProperty;
			// The InitialSum override ignores the base calculation it is handed, and InfoText
			// lists InitialSum among its dependencies, so the text is rebuilt after the sum
			// changes.
			Tracker = GetWrapperFor<PayOnWaiterModel>().OverrideDependency<decimal?>(InitialSumPropertyKey, (p, calcBase) => p.CalcInitialSum())
				.AddDependency(InfoTextPropertyKey, p => p.CalcInfoText(), OrderTotalSumProperty, InitialSumProperty);
		}

		private static readonly DependencyPropertyKey InfoTextPropertyKey;
		public static readonly DependencyProperty InfoTextProperty;

		public override bool CanEditItems {
			get {return false;}
		}

		public string InfoText {
			get {return (string)GetValue(InfoTextProperty);}
		}

		public PayOnWaiterModel(IBaseOrderBuilder order) : base(order, false) {
			StartTracking<PayOnWaiterModel>(Tracker);
		}

		private decimal CalcInitialSum() {
			// An order with no remaining products needs no payment, so the sum is zero.
			if( !Services.Orders.HasNotDeletedProducts(Order))
				return decimal.Zero;
			// Example: total 100, processed 30, silent unprocessed 10 gives a debt of 60; with
			// DecimalSum 20 the result is 40, and any DecimalSum of 60 or more gives zero.
			decimal debt = OrderTotalSum - Order.ProcessedPaymentsSum() - Order.NotProcessedSilentPaymentsSum();
			return debt > DecimalSum ? debt - DecimalSum : decimal.Zero;
		}

		private string CalcInfoText() {
			var prepaySum = Order.ProcessedPaymentsSum() + Order.NotProcessedSilentPaymentsSum();
			// With nothing prepaid, only the order-total line is shown.
			if( prepaySum == decimal.Zero)
				return string.Format(WaiterDebtLocalResources.OrderSumFormat, CurrencyHelper.MoneyToString(OrderTotalSum));
			return string.Format(WaiterDebtLocalResources.OrderSumFormat, CurrencyHelper.MoneyToString(OrderTotalSum))
				+ Environment.NewLine
				+ string.Format(WaiterDebtLocalResources.PrepaySumFormat, CurrencyHelper.MoneyToString(prepaySum))
				+ Environment.NewLine
				+ string.Format(WaiterDebtLocalResources.PaySumFormat, CurrencyHelper.MoneyToString(InitialSum.Value));
		}
	}
}
