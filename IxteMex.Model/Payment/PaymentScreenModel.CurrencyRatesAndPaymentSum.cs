/*
 * Computes what the payment screen shows: the amount due and its tax part for the current split
 * mode, the amount left on each order when several orders are paid together, the currency rates,
 * and whether payment items may be edited. The methods belong to the payment screen model and
 * share its state. They read inputs such as OrderBuilder, OrderPrices, AppliedDiscounts,
 * OrderTaxes and CurrentSplitInfo, and write results such as TotalSum, TotalSumNds,
 * NondiscountRoundingSum, CurrencyRates and CanEditPaymentItems. Each result reflects the inputs
 * only as they stood at its last call.
 */
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Payments;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.PrintQueue;
using Brarovo.CashServer.Services.Data.Reservations;
using Brarovo.CashServer.Services.Data.ThirdParty;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.FiscalRegistrators.Caching;
using Brarovo.Framework.Data.Datamodel;
using IxteMex.Common.FiscalRegistrators;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.AppBootstraping;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DynamicControls.MiddlePane;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.EMarks;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment;
using IxteMex.Model.DynamicControls.BulkPurchase;
using IxteMex.Model.Utils;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using Brarovo.CashServer.Services.Data.Department;
using Brarovo.CashServer.Services.Data.Cards;
using Brarovo.CashServer.Services.Events;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.BiometricIdentification;
using IxteMex.Model.DynamicControls.DynamicChooseEntity;
using IxteMex.Model.DynamicControls.DynamicChooseEntity.Data;
using IxteMex.Model.DynamicControls.OrdersMiddle;
using IxteMex.Model.Helpers;
using IxteMex.Model.Data.VatInvoice;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DataCode;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.EDocument;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Exchanging;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hall;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Notification;
using Brarovo.CashServer.Services.Data.Kkt;
using Brarovo.CashServer.Services.Data.MultiConcept;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.MultiConcept;
using IxteMex.Common.Ui.Navigation;
using Brarovo.CashServer.Services.Data.Payments.Resources;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment.PaymentResource;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment.PaymentResource.InitPaymentResource;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PostponedPrint;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.UselessCheckHome;
using IxteMex.Common.Ui.MvcFramework.Supporting;
using IxteMex.Model.Data.Clients;
using IxteMex.Model.MvcControllers;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Office;
using IxteMex.Model.Data.Events;
namespace IxteMex.Model.Payment
{
	/// <summary>
	/// Модель экрана оплаты.
	/// </summary>
	internal sealed partial class PaymentScreenModel : DisposableModelBase<PaymentScreenModel>, IPaymentScreenModel
	{
		/// <summary>
		/// Lazy iterator: Orders is read only when the caller enumerates the result, not when the
		/// method is called.
		/// </summary>
		private IEnumerable<CashRegisterWrapper> GetAdditionalInfo()
		{
			// For a single-order payment the sequence is empty.
			if (!IsMultipleOrdersPayment)
				yield break;
			foreach (var baseOrderEntity in Orders)
			{
				// Amount still due on this order, its result sum minus what was prepaid; for
				// example, 1500 with 500 prepaid gives 1000.
				var orderSum = Services.Orders.GetResultSum(baseOrderEntity) - baseOrderEntity.GetPrepaySum();
				var cashRegisterName = GetCashRegisterFor(baseOrderEntity.Id).FriendlyName;
				yield return new CashRegisterWrapper(cashRegisterName, orderSum);
			}
		}
		private void UpdateCurrencyRates()
		{
			// ToDictionary builds a new dictionary from the pairs the service returns and stores
			// that in CurrencyRates.
			CurrencyRates = Services.CurrencyRates.GetCurrentOrFixedCurrencyRates(OrderBuilder).ToDictionary(p => p.Key, p => p.Value);
		}
		/// <summary>
		/// Each branch sets TotalSum and TotalSumNds from the same order inputs, and the last line
		/// then adds the non-discount rounding to TotalSum.
		/// </summary>
		public void UpdatePaymentSum()
		{
			// A missing split info is treated the same as paying the whole order.
			if (CurrentSplitInfo == null || CurrentSplitInfo.SplitMode == PaymentSplitMode.WholeOrder)
			{
				// With split VAT, the split VAT sum is subtracted from both the amount due and the
				// tax sum, so both leave out the same part.
				if (IsSplitVat)
				{
					var totalVatSum = Services.Orders.GetSplitVatSumForWholeOrder(OrderBuilder, OrderPrices, OrderTaxes);
					TotalSum = Services.Orders.GetResultSum(OrderBuilder, OrderPrices, AppliedDiscounts, OrderTaxes) - totalVatSum;
					TotalSumNds = Services.Orders.GetExcludedTaxSumForOrder(OrderBuilder, OrderPrices, OrderTaxes, withAllTaxes: false) - totalVatSum;
				}
				else
				{
					TotalSum = Services.Orders.GetResultSum(OrderBuilder, OrderPrices, AppliedDiscounts, OrderTaxes);
					// The tax sum here is the gap between the full result sum and the result sum
					// without excluded VAT.
					TotalSumNds = TotalSum - Services.Orders.GetResultSumWithoutExcludedVat(OrderBuilder, AppliedDiscounts, OrderPrices);
				}
			}
			else if (CurrentSplitInfo.SplitMode == PaymentSplitMode.SplitByDish)
			{
				// The split VAT sum adds up one amount per entry of DetailedVatInvoiceParameters
				// marked IsSplitVat, passing that entry's key. It is 0 when the config flag is off
				// or the parameters are null, and then the totals are the plain result and
				// excluded-tax sums.
				var totalVatSum = Services.Config.CashServerConfig.EnableSplitOrderForSplitByDishPayment
							  ? Order.DetailedVatInvoiceParameters?
								 .Where(p => p.Value.IsSplitVat)
								 .Sum(p => Services.Orders.GetSplitVatSumForGuest(OrderBuilder, p.Key, OrderPrices, OrderTaxes, AppliedDiscounts)) ?? 0
							  : 0;
				TotalSum = Services.Orders.GetResultSum(OrderBuilder, OrderPrices, AppliedDiscounts, OrderTaxes) - totalVatSum;
				TotalSumNds = Services.Orders.GetExcludedTaxSumForOrder(OrderBuilder, OrderPrices, OrderTaxes, withAllTaxes: false) - totalVatSum;
			}
			else if (CurrentSplitInfo.SplitMode == PaymentSplitMode.SplitByPrice)
			{
				// Same as the dish split above, but switched by the by-price config flag.
				var totalVatSum = Services.Config.CashServerConfig.EnableSplitOrderForSplitByPricePayment
					? Order.DetailedVatInvoiceParameters?
						.Where(p => p.Value.IsSplitVat)
						.Sum(p => Services.Orders.GetSplitVatSumForGuest(OrderBuilder, p.Key, OrderPrices, OrderTaxes, AppliedDiscounts)) ?? 0
					: 0;
				TotalSum = Services.Orders.GetResultSum(OrderBuilder, OrderPrices, AppliedDiscounts, OrderTaxes) - totalVatSum;
				TotalSumNds = Services.Orders.GetExcludedTaxSumForOrder(OrderBuilder, OrderPrices, OrderTaxes, withAllTaxes: false) - totalVatSum;
			}
			// The rounding is worked out from TotalSum before the addition, stored in
			// NondiscountRoundingSum, then added to TotalSum. If the call returns 0.30 for a
			// TotalSum of 99.70, TotalSum becomes 100.00.
			TotalSum += NondiscountRoundingSum = Services.Discounts.GetNondiscountRoundingSum(Order.Payments, TotalSum);
		}
		public void UpdateCanEditPaymentItems()
		{
			// The && short-circuits, so the open-price conflict check runs only when the service
			// allows editing despite a fiscalization error; any product with such a conflict
			// blocks editing.
			CanEditPaymentItems = Services.Orders.CanEditOrderWithFiscalizationError(OrderBuilder)
				&& !Order.GetProductsWithOpenPriceConflict().Any();
		}
	}
}
