/*
 * Non-cash payment type tied to a payment system. It carries numeric codes, prepaid-only and
 * zero-bill flags, a replacing card discount and a Guid-to-decimal category map. It also has two
 * ways to reach its external payment type.
 */
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.Payment;

namespace Brarovo.CashServer.Services.Data {
	public interface INonCashPaymentType : IPaymentType, IServerEntity {
		IPaymentSystem PaymentSystem { get; }
		int DepartmentCode { get; }
		int OutletNumber { get; }
		int DefaultNumber { get; }
		bool PrepaidOnly { get; }
		bool FiscalizeZeroBill { get; }
		ICardDiscountType ReplaceDiscount { get; }
		IReadOnlyDictionary<System.Guid, decimal> CategoryMapping {get; }
		IExternalNonCashPaymentType GetExternalPaymentType ();
		IExternalNonCashPaymentType TryGetExternalPaymentType ();
	}
}
