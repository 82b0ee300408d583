/*
 * Event recording how an order was paid. It holds the order and session identity, staff, cash
 * register, guest count, discounts, write-off and storno state. Most properties here are get-only
 * and sit alongside Set methods; NumGuests, DiscountData, Divisions and IsDeleted have setters.
 * ConvertTo yields the OrderPaymentEvent model type. IEventsManagerBase selects these events and
 * saves them, either alone or together with a close-session event and sale events.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data {
	public interface IOrderPaymentEvent : IBrarovoEvent {
		IAuthData Auth { get; }
		Guid OrderId { get; }
		int OrderNum { get; }
		IRestaurantSection RestaurantSection { get; }
		IUser Waiter { get; }
		void SetCloseTime(DateTime closeTime);

		/// <summary>
		/// Заказ был сторнирован после закрытия сессии.
		/// </summary>
		void SetStorned();
		int NumGuests { get; set; }
		void ResetGuestNum();
		IUser Cashier { get; }
		ICashRegister CashRegister { get; }
		IReadOnlyCollection<IAppliedDiscountItem> DiscountData { get; set; }
		void SetCustomerIds(ICollection<Guid> ids);
		bool Storned { get; }
		Guid SessionId { get; }
		int SessionNum { get; }
		int WriteoffRatio { get; }
		bool IsWriteOff { get; }
		SalesVersionCompatibility VersionCompatibility { get; }
		IPaymentType DocumentPaymentType { get; }
		IStore WriteoffStore { get; }
		int Divisions { get; set; }
		OrderIdAndNum GroupOrderInfo { get; }
		bool IsDeleted { get; set; }
		void AddPrepay(decimal sum);
		/// <summary>
		/// The AmountMap is keyed by TransactionType, so payment amounts are supplied per
		/// transaction type.
		/// </summary>
		void SetPaymentByType(AmountMap<TransactionType> paymentByType);
		void SetDocumentPaymentType(IPaymentType paymentType);
		void SetAuthData(IAuthData authData);
		OrderPaymentEvent ConvertTo();
		/// <summary>
		/// Its ratio and store parameters have the types of WriteoffRatio and WriteoffStore, which
		/// have no setters.
		/// </summary>
		void SetWritOffFields(string reason, IUser employee, int ratio, IStore store);
		void SetChangeSum(decimal changeSum);
		IUser Counteragent { get; }
		void SetCounteragent(IUser documentProcessorCounteragent);
		void SetFiscalChequeNumbers(ICollection<string> fiscalChequeNums);
		void SetVatInvoiceId(Guid vatInvoiceId);
		void SetCouponsInfo(ICollection<IAppliedCoupon> coupons);
		void Update(string externalNumber, string originName, string comment,
			Dictionary<string, string> externalData);
	}
}
