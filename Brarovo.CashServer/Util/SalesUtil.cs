using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.PaymentSystem;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using ItemSaleEvent = Brarovo.CashServer.Data.ItemSaleEvent;
using NonCashPaymentType = Brarovo.CashServer.PaymentSystem.NonCashPaymentType;

namespace Brarovo.CashServer.Util
{
	/// <summary>
	/// Набор хэлперов для упрощения вычислений при продажах
	/// </summary>
	public static class SalesUtil
	{
		#region Private methods

		/// <summary>
		/// Групперует данные по продажам блюд по процентам НДС.
		/// </summary>
		private static IReadOnlyDictionary<decimal, (ItemSaleEvent saleEvent, IDishOrderEntryBuilder builder)[]> 
			GroupItemSaleEventsByVatPercents(IEnumerable<(ItemSaleEvent saleEvent, IDishOrderEntryBuilder builder)> itemSaleEvents)
		{
			// Items with zero VAT are left out, so a zero rate is never corrected.
			return itemSaleEvents
				.Where(ise => ise.saleEvent.Nds != 0)
				.GroupBy(ise => ise.saleEvent.Nds)
				.ToDictionary(group => group.Key, group => group.ToArray());
		}

		#endregion

		#region Static methods

		/// <summary>
		/// Если сумма НДС для какой-либо ставки в чеке продажи отличается от суммы НДС ставки, указанной в налоговом чеке,
		/// устанавливает измененное(скорректированное) значение суммы НДС для ставки в записях о продаже.
		/// </summary>
		/// <param name="eventsToCorrect">Записи о продаже с возможными некорректными значениями сумм НДС</param>
		/// <param name="storno">Является ли переданный чек чеком возврата</param>
		/// <param name="chequeVatTotalizers">Суммы НДС для ставок из налогового чека</param>
		public static void CorrectVatSums(IEnumerable<(ItemSaleEvent saleEvent, IDishOrderEntryBuilder builder)> eventsToCorrect,
			bool storno, IEnumerable<CashRegisterVatData> chequeVatTotalizers)
		{
			var chequeVatSums = new Dictionary<decimal, decimal>();
			foreach (CashRegisterVatData chequeVat in chequeVatTotalizers
				.Where(x => x.IsTaxable && x.HaveTaxAmount))
			{
				// Returns get a negative total and sales a positive one whatever sign the register
				// reports. Several totalizers with the same rate are added together.
				chequeVatSums.AddOrUpdate(chequeVat.TaxPercent, storno ? -Math.Abs(chequeVat.TaxAmount) : Math.Abs(chequeVat.TaxAmount),
					(oldValue, newValue) => oldValue + newValue);
			}

			var itemsGroupedByVatPercents = GroupItemSaleEventsByVatPercents(eventsToCorrect);
			// Rates the fiscal cheque does not report keep their item VAT sums unchanged.
			foreach (decimal vatPercent in itemsGroupedByVatPercents.Keys.Where(chequeVatSums.ContainsKey))
			{
				(ItemSaleEvent, IDishOrderEntryBuilder)[] eventsByCurrentVatPercent = itemsGroupedByVatPercents[vatPercent];

				// Spreads the cheque total for this rate over the items in proportion to their
				// current VAT sums, keeping currency precision, so the result has one value per
				// item in the same order and those values add up to the cheque total.
				IReadOnlyList<decimal> correctedVatSums = 
					CurrencyHelper.CurrencySpecificFractionalDistributeUniformly(
						eventsByCurrentVatPercent.Select(e => e.Item1.NdsSum).ToArray(), chequeVatSums[vatPercent]);

				// Так как первоначально FixedVatSum выставлялись только для того чтобы сумма НДС для определенной ставки в конкретном чеке была больше либо меньше,
				// из-за ошибок округления или других причин, тому - что получается при сложении сумм НДС позиций с этой ставкой.
				// Если сумма НДС для какой-либо ставки будет та же самая что и на кассе, нужно обнулить этот возможный FixedVatSum.
				eventsByCurrentVatPercent
					.Where(e => e.Item2 != null)
					.ForEach(e => e.Item2.FixedVatSum = 0);
				// В записях о продажах сохраняем значения, равные тем, что указаны в налоговом чеке.
				for (int i = 0; i < eventsByCurrentVatPercent.Length; i++)
				{
					eventsByCurrentVatPercent[i].Item1.NdsSum = correctedVatSums[i];
					eventsByCurrentVatPercent[i].Item1.NdsSumFiscal = correctedVatSums[i];

					if (eventsByCurrentVatPercent[i].Item2 != null)
					{
						// FixedVatSum was reset to zero just above, so adding the corrected sum
						// leaves it equal to that sum and not the old value plus the new one.
						eventsByCurrentVatPercent[i].Item2.FixedVatSum += correctedVatSums[i];
					}
				}
			}
		}

		/// <summary>
		/// Возвращает ссылку на счет, являющийся счетом выручки для типа оплаты заказа.
		/// Если транзакций оплаты вообще нет, возвращает null.
		/// Если есть одна транзакция и ее тип оплаты типа NonCashPaymentType, то его счет выручки.
		/// Если имеется несколько транзакций оплаты, то: если все транзакции имеют типы оплаты NonCashPaymentType,
		/// то берется в отсортированном порядке первый из обнаруженных NonCashPaymentType, если нет, то возвращается null.
		/// </summary>
		public static Data.Account GetPaymentTypeRevenueAccount(IReadOnlyList<IOrderPaymentTransaction> transactions)
		{
			if (transactions == null)
			{
				throw new ArgumentNullException(nameof(transactions));
			}

			if (transactions.Count == 0)
			{
				return null;
			}

			if (transactions.Count == 1)
			{
				if (!(transactions[0].PaymentType is NonCashPaymentType pt))
				{
					return null;
				}

				return pt.RevenueAccount;
			}

			// A mix that includes any payment type other than NonCashPaymentType yields no revenue
			// account.
			if (!transactions.All(p => p.PaymentType is NonCashPaymentType))
			{
				return null;
			}

			// When every payment is non-cash, non-discount types sort first, then by name and then
			// by Id, so the same set of payments always yields the same account whatever their
			// order.
			return transactions.Select(t => t.PaymentType).Cast<NonCashPaymentType>().OrderBy(pt => pt.IsDiscount()).ThenBy(pt => pt.Name)
				.ThenBy(pt => pt.Id).Select(pt => pt.RevenueAccount).First();
		}

		/// <summary>
		/// Обновляет аккаунт записи о продаже в случае, когда: <paramref name="paymentTypeRevenueAccount"/> не null и аккаунт в <paramref name="itemSaleEvent"/> равен null.
		/// </summary>
		public static void UpdatePaymentSystemAccount(ItemSaleEvent itemSaleEvent, IAccount paymentTypeRevenueAccount)
		{
			// An account already on the sale record is never overwritten, and a null account
			// leaves the record as it is.
			if (paymentTypeRevenueAccount == null || itemSaleEvent.PaymentSystemAccount != null)
			{
				return;
			}

			itemSaleEvent.PaymentSystemAccount = paymentTypeRevenueAccount;
		}

		#endregion
	}
}
