/*
 * Extends the base customer info contract with disposal, read-only validity and enablement flags,
 * and a settable card discount type and client price category.
 */
using System;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	public interface ICustomerWithDiscountInfoModel : ICustomerBaseInfoModel, IDisposable
	{
		bool IsValidInput { get; }
		bool IsValidCardNumber { get; }
		bool IsValidDiscountOrPriceCategory { get; }
		bool IsEnabledDiscount { get; }
		bool IsEnabledPriceCategory { get; }
		CashServer.Services.Data.ICardDiscountType Type { get; set; }
		CashServer.Services.Data.IClientPriceCategory PriceCategory { get; set; }
	}
}
