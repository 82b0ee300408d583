/*
 * Computes the payment screen's derived values and wraps its dependency properties. Most static
 * methods take the model and derive one value from the payment items, the order builder, the
 * current guest split and configuration: guest-filtered pay-in and prepay sums, discount or
 * increase figures, percent texts, and enable or visibility flags. Guest filtering is shared
 * through FilterPaymentItemsBySelectedGuest. Static change callbacks route property changes to
 * instance handlers. A new current payment item reconfigures the sum numpad, customer display data
 * is cached and shown on the customer display, and a change to the total or to the split info
 * refreshes the split first and then the payment items.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using Brarovo.Common.Data;
using IxteMex.Common.OrderTasks;
using IxteMex.Common.Plugins.API;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Localization;
using IxteMex.Model.Plugins.OrderTasks;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.DependencyProperties.Core;
using IxteMex.Common.Ui.MvcFramework.Services;
using IxteMex.Common.Ui.MvcFramework.Services.Logging;
using IxteMex.Common.Ui.MvcFramework.Services.Warning;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;
using IxteMex.Model.Validation;
using IxteMex.Common.Ui.MvcFramework.DependencyProperties.Validation;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Queries;
using Brarovo.CashServer.Services.Data.Fiscalization;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Operations;
using IxteMex.Model.Javascript;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Discounts;
using IxteMex.Localization.Resources;
using IxteMex.Model.Ui.Discount;
using Brarovo.Data;
using IxteMex.Model.Ui.OrderScreen.Service.Command;
using OrderInfo = IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment.OrderInfo;

namespace IxteMex.Model.Payment {
	internal sealed partial class PaymentScreenModel : DisposableModelBase<PaymentScreenModel>, IPaymentScreenModel
	{
		private static decimal CalcTotalPayInSum(PaymentScreenModel model)
		{
			// Sums only the selected guest's items and leaves donations out. For example, cash 100
			// plus a donation of 10 gives 100.
			return model.PaymentItems
				.Where(p => FilterPaymentItemsBySelectedGuest(p, model))
				.Where(p => p.Kind != PaymentKind.Donation)
				.Sum(p => p.Sum);
		}

		private static decimal CalcAverageDiscountPercent(PaymentScreenModel model)
		{
			// A positive DiscountsSum counts as a discount. Zero or a negative value means there
			// is no discount, so the percent is 0.
			if(model.DiscountsSum <= 0)
				return 0;
			return DiscountHelper.CalculateDiscountPercent(model.SubTotalSum, model.DiscountsSum, false);
		}

		private static decimal CalcAverageIncreasePercent(PaymentScreenModel model)
		{
			// A negative DiscountsSum means an increase. The helper's result is negated here so
			// that the increase percent comes out with the opposite sign from the helper's result.
			if(model.DiscountsSum >= 0)
				return 0;
			return -DiscountHelper.CalculateDiscountPercent(model.SubTotalSum, model.DiscountsSum, false);
		}

		private static decimal CalcAverageDiscountSum(PaymentScreenModel model)
		{
			// Returns the negated DiscountsSum only when it is positive. A discount sum of 20
			// therefore yields -20, and zero or a negative sum yields 0.
			if(model.DiscountsSum <= 0)
				return 0;
			return -model.DiscountsSum;
		}

		private static decimal CalcAverageIncreaseSum(PaymentScreenModel model)
		{
			// Only a negative DiscountsSum counts as an increase, and its magnitude is returned.
			// For example, -15 gives 15.
			if(model.DiscountsSum >= 0)
				return 0;
			return Math.Abs(model.DiscountsSum);
		}

		private static decimal CalcCurrentSum(PaymentScreenModel model)
		{
			return model.CurrentPaymentItem?.Sum ?? 0;
		}

		private static decimal CalcCurrentCurrencySum(PaymentScreenModel model)
		{
			// Prefers the sum in the payment's additional currency when CurrencyInfo is present,
			// and falls back to the base sum otherwise. With no current item the result is 0.
			return model.CurrentPaymentItem == null ? 0 : model.CurrentPaymentItem.Item.CurrencyInfo?.Sum ?? model.CurrentPaymentItem.Sum;
		}

		private static CustomerDisplayData CalcCustomerDisplayData(PaymentScreenModel model)
		{
			// The order total shown includes OtherOrdersSum. A change to this value reaches the
			// customer display through CustomerDisplayDataChanged_UpdateCache.
			return new CustomerDisplayData(model.TotalSum + model.OtherOrdersSum, model.CurrentResultSum);
		}

		private static decimal CalcSelectedGuestPrepaySum(PaymentScreenModel model)
		{
			// Uses the same guest filter as the pay-in sum but keeps only prepay items.
			return model.PaymentItems
				.Where(p => FilterPaymentItemsBySelectedGuest(p, model))
				.Where(p => p.Kind == PaymentKind.Prepay)
				.Sum(p => p.Sum);
		}

		private static decimal CalcSelectedGuestTotalSum(PaymentScreenModel model)
		{
			return model.CurrentSplitInfo?.SelectedItem.Sum ?? 0;
		}

		private static bool CalcIsSelectedGuestProcessed(PaymentScreenModel model){
			return model.CurrentSplitInfo?.SelectedItem.IsProcessed ?? false;
		}

		private static bool CalcOneUnprocessedGuestLeft(PaymentScreenModel model){
			// True only when the selected guest is unprocessed and exactly one item in the split
			// is still unprocessed. Without split info it is false.
			return model.CurrentSplitInfo != null && !model.CurrentSplitInfo.SelectedItem.IsProcessed
				&& model.CurrentSplitInfo.Items.Count(i => !i.IsProcessed) == 1;
		}

		private static string CalcSelectedGuestName(PaymentScreenModel model) {
			return model.CurrentSplitInfo?.SelectedItem.Guest.Name ?? string.Empty;
		}

		private static string CalcIncreasePercentsText(PaymentScreenModel model) {
			return CalculatePercentsText(OrderScreenLocalResources.IncreasePercentsLabel, model.AverageIncreasePercent);
		}

		private static string CalcDecreasePercentsText(PaymentScreenModel model) {
			return CalculatePercentsText(OrderScreenLocalResources.DecreasePercentsLabel, model.AverageDiscountPercent);
		}

		private static string CalculatePercentsText(string formatString, decimal percent) {
			// Percents below DiscountHelper.RoundingPrecision are shown as "<" followed by twice
			// that precision, normalized. Other percents are rounded to two places with midpoint
			// away from zero, so 12.345 becomes 12.35.
			return string.Format(formatString, 
				percent < DiscountHelper.RoundingPrecision ? 
				("<" + (DiscountHelper.RoundingPrecision * 2).Normalize()) : Math.Round(percent, 2, MidpointRounding.AwayFromZero));
		}

		private static PaymentSplitMode CalcPaymentSplitMode(PaymentScreenModel model) {
			// With no split info this falls back to the enum value 0.
			return model.CurrentSplitInfo?.SplitMode ?? 0;
		}

		// ReSharper disable once UnusedMember.Local
		private static bool CalcAllowChangeOrganizationDetails(PaymentScreenModel model)
		{
			// Without a guest split, details can change only if no payment item is tied to a guest
			// and no detailed VAT invoice parameters are set on the order builder.
			if (model.CurrentSplitInfo == null)
				return model.PaymentItems.All(x => !x.Item.GuestId.HasValue) && model.OrderBuilder.DetailedVatInvoiceParameters == null;

			// With a split, an order that can still be split for split pay blocks editing before
			// the processed check runs.
			if (model.CanSplitOrderForSplitPay())
				return false;

			// An already processed guest may still edit the details when some payments have null
			// or invalid guests.
			return !model.CurrentSplitInfo.SelectedItem.IsProcessed || model.HasPaymentsWithNullOrInvalidGuests();
		}

		private static bool CalcIsEditDiscountEnabled(PaymentScreenModel model)
		{
			//Если проиходит оплата по гостям и выбрана ветка "Оплата делением цен", то прерываем оплату сразу, т.к. скидку нельзя изменять
			if (model.CurrentSplitInfo?.SplitMode == PaymentSplitMode.SplitByPrice && !Services.Config.CashServerConfig.EnableSplitOrderForSplitByPricePayment)
				return false;

			// The checks run in order and the first match wins. A closed order or a payment system
			// service order blocks editing even when EditOrderIfFullPrepay is on, because that
			// setting is read only afterwards.
			if (model.OrderBuilder.Status == OrderStatus.CLOSED || model.OrderBuilder.IsPaymentSystemServiceOrder())
				return false; // закрыта служебным платежом - скидка не меняется
			//Если есть предоплата только для мобильной версии (т.е. если кол-во предоплат больше 0 и нет выбранного гостя)
			if (model.OrderBuilder.GetPrepayItems().Any(i => i.GuestId.HasValue))
			{
				//то прерываем сразу же
				if (model.CurrentSplitInfo == null)
					return false;
			}

			// A guest whose part is already processed keeps its discount fixed.
			if (model.CurrentSplitInfo != null && model.CurrentSplitInfo.SelectedItem.IsProcessed)
				return false;

			//Если в официанте дано разрешение на изменение заказа после введённой полной предоплаты, то возвращаем true при любом раскладе
			if(Services.Config.CafeSetup.Instance.EditOrderIfFullPrepay)
				return true;

			//Если предоплата есть только одна и она равна полной сумме, то возвращаем false
			return !(model.OrderBuilder.GetPrepayItems().Count() == 1 && model.OrderBuilder.GetPrepaySum() == model.TotalSum);
		}

		private static bool CalcCanPrepay(PaymentScreenModel model)
		{
			// Any product with an open price conflict blocks prepay.
			if (model.Order.GetProductsWithOpenPriceConflict().Any())
				return false;

			// если кассовый чек заказа будет фискализирован на главном терминале, закрывать счет запрещено:
			if (ModelFactory.GroupSettings.FiscalizeOnMainTerminalInstead)
				return false;

			return true;
		}

		private static bool FilterPaymentItemsBySelectedGuest(IPaymentItemModel p, PaymentScreenModel model)
		{
			// Every item passes when there is no split or the split has a single item. Otherwise
			// only items whose GuestId equals the selected guest's id are kept.
			return model.CurrentSplitInfo == null || model.CurrentSplitInfo.Items.Count == 1
					 || p.Item.GuestId == model.CurrentSplitInfo.SelectedItem.Guest.Id;
		}

		private static bool CalcIsSplitDishesByGuestsEnabled(PaymentScreenModel model)
		{
			// This is true only when at least one split item is editable and the order is not
			// already marked as split in BraratroCard51Info.
			return model.CurrentSplitInfo?.Items.Any(info => info.CanEdit) == true
				&& !model.Order.BraratroCard51Info.OrderSplit;
		}

		private static bool CalcIsPaymentsAddingEnabled(PaymentScreenModel model){
			// The restricted branch applies only to a split that is not WholeOrder and whose dish
			// or price split option, when the mode is dish or price, is enabled in
			// CashServerConfig. For example, SplitByDish with
			// EnableSplitOrderForSplitByDishPayment off skips the branch and returns true.
			if (model.CurrentSplitInfo != null && model.CurrentSplitInfo.SplitMode != PaymentSplitMode.WholeOrder && 
				(Services.Config.CashServerConfig.EnableSplitOrderForSplitByDishPayment || model.CurrentSplitInfo.SplitMode != PaymentSplitMode.SplitByDish) &&
				(Services.Config.CashServerConfig.EnableSplitOrderForSplitByPricePayment || model.CurrentSplitInfo.SplitMode != PaymentSplitMode.SplitByPrice)) {
				// Inside the branch, adding is allowed only for the last unprocessed guest, and
				// that guest must be the selected one. With two unprocessed guests the result is
				// false.
				if (model.IsSelectedGuestProcessed || model.CurrentSplitInfo.Items.Count(i => !i.IsProcessed) != 1)
					return false;
				// Split modes other than dish or price that reach this point return false, as does
				// a mode whose split option is disabled.
				return Services.Config.CashServerConfig.EnableSplitOrderForSplitByDishPayment && model.CurrentSplitInfo.SplitMode == PaymentSplitMode.SplitByDish
					|| Services.Config.CashServerConfig.EnableSplitOrderForSplitByPricePayment && model.CurrentSplitInfo.SplitMode == PaymentSplitMode.SplitByPrice;
			}
			return true;
		}

		private static bool CalcHideDecrease(PaymentScreenModel model) {
			// Neither row is hidden when taxes are included. Otherwise, an average increase hides
			// the decrease row.
			return !model.AreTaxesIncluded && model.IsAverageIncrease;
		}

		private static bool CalcHideIncrease(PaymentScreenModel model) {
			// When taxes are not included and the average is a discount, the increase row is
			// hidden.
			return !model.AreTaxesIncluded && !model.IsAverageIncrease;
		}

		/// <summary> Печатать ли фискальный чек перед закрытием заказа - настраивается администратором/чек обязателен в стране/при возврате или удалении оплат. </summary>
		public bool IsNeedPrintMemoCheque
		{
			get { return (bool)GetValue(IsNeedPrintMemoChequeProperty); }
			set { SetValue(IsNeedPrintMemoChequeProperty, value); }
		}

		/// <summary> Реквизиты организации(при формировании чека ПРО). </summary>
		public OrganizationDetailsInfo OrganizationDetailsInfo
		{
			get { return (OrganizationDetailsInfo)GetValue(OrganizationDetailsInfoProperty); }
			set { SetValue(OrganizationDetailsInfoProperty, value); }
		}

		/// <summary> Выбранный тип оплаты (наличные или безнал) и валюта, если есть </summary>
		public IPaymentItemModel CurrentPaymentItem
		{
			get { return (IPaymentItemModel)GetValue(CurrentPaymentItemProperty); }
			set { SetValue(CurrentPaymentItemProperty, value); }
		}

		/// <summary> Подробная информация о текущем платеже </summary>
		public IPaymentItemModel CurrentPaymentInfo
		{
			get { return (IPaymentItemModel)GetValue(CurrentPaymentInfoProperty); }
			set { SetValue(CurrentPaymentInfoProperty, value); }
		}

		public decimal SubTotalSum
		{
			get { return (decimal)GetValue(SubTotalSumProperty); }
			// The setters here write through the matching PropertyKey, while the getters read
			// through the Property identifier.
			private set { SetValue(SubTotalSumPropertyKey, value); }
		}

		public decimal DiscountsSum
		{
			get { return (decimal)GetValue(DiscountsSumProperty); }
			private set { SetValue(DiscountsSumPropertyKey, value); }
		}

		public decimal TotalSum
		{
			get { return (decimal)GetValue(TotalSumProperty); }
			private set { SetValue(TotalSumPropertyKey, value); }
		}

		public decimal TotalSumNds
		{
			get { return (decimal)GetValue(TotalSumNdsProperty); }
			private set { SetValue(TotalSumNdsPropertyKey, value); }
		}

		public OrderInfo OrderInfo
		{
			// Reads a field that OrderInfoChanged_UpdateCache fills from the property change, not
			// GetValue.
			get { return this._orderInfo_cached; }
			private set {
				// Setting null over null, or a value equal by Equals to the cached one, skips
				// SetValue. The property is then not written and no change callback runs.
				if (this._orderInfo_cached == null && value == null)
					return;
				if (value != null && this._orderInfo_cached != null && value.Equals(this._orderInfo_cached))
					return;
				SetValue(OrderInfoPropertyKey, value);
			}
		}

		public decimal OtherOrdersSum
		{
			get { return (decimal)GetValue(OtherOrdersSumProperty); }
			private set { SetValue(OtherOrdersSumPropertyKey, value); }
		}

		public bool IsFiscalizedBeforePayment
		{
			get { return (bool)GetValue(IsFiscalizedBeforePaymentProperty); }
			private set { SetValue(IsFiscalizedBeforePaymentPropertyKey, value); }
		}

		public bool IsChequeSendVisible
		{
			get { return (bool)GetValue(IsChequeSendVisibleProperty); }
			private set { SetValue(IsChequeSendVisiblePropertyKey, value); }
		}

		/// <summary> Фискализировать ли заказ перед оплатой - Настраивается администратором/при закрытии со скидкой >=90%. </summary>
		public bool NeedPrintFiscalChequeBeforePayment
		{
			get { return (bool)GetValue(NeedPrintFiscalChequeBeforePaymentProperty); }
			private set { SetValue(NeedPrintFiscalChequeBeforePaymentPropertyKey, value); }
		}

		public bool CanPrintCheque
		{
			get { return (bool)GetValue(CanPrintChequeProperty); }
			private set { SetValue(CanPrintChequePropertyKey, value); }
		}

		public bool CanRepeatCheque
		{
			get { return (bool)GetValue(CanRepeatChequeProperty); }
			private set { SetValue(CanRepeatChequePropertyKey, value); }
		}

		public bool CanGoToOrderEdit
		{
			get { return (bool)GetValue(CanGoToOrderEditProperty); }
			private set { SetValue(CanGoToOrderEditPropertyKey, value); }
		}

		public bool CanEditPaymentItems
		{
			get { return (bool)GetValue(CanEditPaymentItemsProperty); }
			private set { SetValue(CanEditPaymentItemsPropertyKey, value); }
		}

		public bool CanPrepay
		{
			get { return (bool)GetValue(CanPrepayProperty); }
		}

		public bool IsAverageIncrease
		{
			get { return (bool)GetValue(IsAverageIncreaseProperty); }
		}

		public bool IsPaymentEnabled
		{
			get { return (bool)GetValue(IsPaymentEnabledProperty); }
		}

		public bool IsPaymentButtonVisible
		{
			get { return (bool)GetValue(IsPaymentButtonVisibleProperty); }
		}

		public bool IsSplitPayButtonVisible
		{
			get { return (bool)GetValue(IsSplitPayButtonVisibleProperty); }
		}

		public bool IsPrintFiscalChequeBeforePaymentButtonEnabled
		{
			get { return (bool)GetValue(IsPrintFiscalChequeBeforePaymentButtonEnabledProperty); }
		}

		public bool IsPrintFiscalChequeBeforePaymentButtonVisible
		{
			get { return (bool)GetValue(IsPrintFiscalChequeBeforePaymentButtonVisibleProperty); }
		}

		public bool IsGuestPaymentEnabled
		{
			get { return (bool)GetValue(IsGuestPaymentEnabledProperty); }
		}

		public bool IsExactSumButtonEnabled
		{
			get { return (bool)GetValue(IsExactSumButtonEnabledProperty); }
		}

		public bool IsChange
		{
			get { return (bool)GetValue(IsChangeProperty); }
		}

		public bool IsNumpadEnabled
		{
			get { return (bool)GetValue(IsNumpadEnabledProperty); }
		}

		public decimal AverageDiscountPercent
		{
			get { return (decimal)GetValue(AverageDiscountPercentProperty); }
		}

		public decimal AverageIncreasePercent
		{
			get { return (decimal)GetValue(AverageIncreasePercentProperty); }
		}

		public decimal TotalPayIn
		{
			get { return (decimal)GetValue(TotalPayInProperty); }
		}

		public decimal PrepaySum
		{
			get { return (decimal)GetValue(PrepaySumProperty); }
		}

		public string PayInSum
		{
			get { return (string)GetValue(PayInSumProperty); }
		}

		public string PayInAdditionalCurrenciesSums
		{
			get { return (string)GetValue(PayInAdditionalCurrenciesSumsProperty); }
		}

		public PaymentTypeAndCurrency CurrentPaymentTypeAndCurrency
		{
			get { return (PaymentTypeAndCurrency)GetValue(CurrentPaymentTypeAndCurrencyProperty); }
		}

		public decimal CashlessSum
		{
			get { return (decimal)GetValue(CashlessSumProperty); }
		}

		public decimal CashSum
		{
			get { return (decimal)GetValue(CashSumProperty); }
		}

		public bool CanPayAuth
		{
			get { return (bool)GetValue(CanPayAuthProperty); }
		}

		public decimal PaymentsWithChangeSum
		{
			get { return (decimal)GetValue(PaymentsWithChangeSumProperty); }
		}

		private void OnCurrentPaymentItemChanged(DpChangedEventArgs<IPaymentItemModel> e)
		{
			// Marks the new item as selected and clears the flag on every other payment item, and
			// this happens even when the new value is null.
			foreach(IPaymentItemBaseModel i in PaymentItems)
				i.IsSelected = i == e.NewValue;

			// With no current item the numpad keeps its previous limits and value.
			if(e.NewValue == null)
				return;
			
			// The numpad shows the additional-currency sum when the payment has one, matching
			// CalcCurrentCurrencySum.
			var sum = e.NewValue.Item.CurrencyInfo?.Sum ?? e.NewValue.Sum;
			// Limits and currency are applied to the numpad before the value is pushed into it.
			SumNumpadState.MinValue = e.NewValue.Item.GetEffectiveMinSum();
			SumNumpadState.MaxValue = e.NewValue.Item.GetEffectiveMaxSum();
			SumNumpadState.SetAdditionalCurrency(e.NewValue.Item.CurrencyInfo?.Currency);
			// The item coerces the sum, and a coerced value that differs from the original is
			// logged before it is shown.
			var coercedSum = e.NewValue.Item.CoerceSum(sum);
			if(coercedSum != sum)
				Log.Warn($"PaymentSum ({sum}) was corrected to {coercedSum} for payment {e.NewValue.Type}");
			SumNumpadState.SetValue(coercedSum);
		}

		private void OnCustomerDisplayDataChanged(DpChangedEventArgs<CustomerDisplayData> e)
		{
			// Sends both the order total, which includes other orders, and the pay-in sum to the
			// local customer display.
			Services.LocalDevices.CustomerDisplay.ShowPayInSum(e.NewValue.TotalOrderSum, e.NewValue.PayInSum);
		}

		private void OnCurrentCurrencySumChanged(DpChangedEventArgs<decimal> e)
		{
			// Skips the write when the numpad already holds this value.
			if (SumNumpadState.DecimalValue != e.NewValue)
				SumNumpadState.SetValue(e.NewValue);
		}

		private void UpdateCurrentSplitModeAndPayments(){
			// The split info is updated before the payment items, so the items are rebuilt against
			// the refreshed split.
			CurrentSplitInfo?.Update(true);
			UpdatePaymentItems();
		}
		
		private static void CurrentPaymentItemChanged_UpdateCache (PaymentScreenModel self, DpChangedEventArgs<global::IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment.IPaymentItemModel> e) {
		// Routes the change of the current payment item to the numpad setup in
		// OnCurrentPaymentItemChanged.
		self.OnCurrentPaymentItemChanged(e);
		}

		private static void TotalSumChanged_UpdateCache (PaymentScreenModel self, DpChangedEventArgs<decimal> e) {
		// A change of the total recomputes the split and the payment items.
		self.UpdateCurrentSplitModeAndPayments();
		}

		private static void OrderInfoChanged_UpdateCache (PaymentScreenModel self, DpChangedEventArgs<global::IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment.OrderInfo> e) {
		// Keeps the OrderInfo getter's cache in step with the dependency property value.
		self._orderInfo_cached = e.NewValue; 
		}
		private static void CustomerDisplayDataChanged_UpdateCache (PaymentScreenModel self, DpChangedEventArgs<global::IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment.CustomerDisplayData> e) {
		// Caches the new data first and then pushes it to the customer display.
		self._customerDisplayData_cached = e.NewValue; self.OnCustomerDisplayDataChanged(e);
		}

		private static void CurrentCurrencySumChanged_UpdateCache (PaymentScreenModel self, DpChangedEventArgs<decimal> e) {
		// Keeps the numpad in step when the currency sum is recomputed.
		self.OnCurrentCurrencySumChanged(e);
		}

		private static void CurrentSplitInfoChanged_UpdateCache (PaymentScreenModel self, DpChangedEventArgs<global::IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment.ISplitPaymentsBetweenGuestsModel> e) {
		// Assigning new split info refreshes it and the payment items, the same way a change of
		// the total does.
		self.UpdateCurrentSplitModeAndPayments(); 
		}
	}
}
