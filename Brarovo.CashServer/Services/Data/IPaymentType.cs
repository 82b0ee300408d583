/*
 * Contract for a configured payment type and the payment objects built from it. GetPaymentItem
 * returns an IPaymentItem, optionally bound to a guest. AddCloseInfoEntry and the
 * Create*Transaction methods turn an item into close, prepay, closed-prepay and donation
 * transactions. CheckSum, GetMaxPrepaySum and GetSpecialExactSum take the order with its prices,
 * and some also take its taxes and applied discounts. The file also declares contracts for
 * discount constraints and register-id mappings of payment types.
 */
using System;
using System.Collections.Generic;
using Brarovo.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Payment;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Framework.Data;
using Brarovo.CashServer.Services.Data.Orders;

namespace Brarovo.CashServer.Services.Data
{
	public interface IPaymentType : IServerEntity, IRootEntity
	{
		/// <summary>
		/// BaseType is itself an IPaymentType, which makes the contract self-referencing;
		/// IPaymentItem exposes the same Type and BaseType pair.
		/// </summary>
		IPaymentType BaseType { get; }

		bool CanGiveChange { get; }

		bool CanDisplayChange { get; }

		bool SetExactSum { get; }

		string ChequeCaption { get; }

		bool Combinable { get; }

		string Name { get; }

		PaymentGroup PaymentGroup { get; }

		IPaymentMethod PaymentMethod { get; }

		PaymentProcessingType PaymentProcessingType { get; }

		bool PrintCheque { get; }

		bool PrintNonFiscalCheque { get; }

		bool ProcessAsDiscount { get; }

		bool FiscalizeAsDiscount { get; }

		int CashMemoChequeCopiesCount { get; }

		bool OpenCashDrawerOnPay { get; }

		bool HideInFront { get; }

		bool IsDonationAllowed { get; }

		TransactionType TransactionType { get; }

		ICardDiscountType Discount { get; }

		ICashFlowCategory CashFlowCategory { get; }

		List<IProductCategory> CompatibleCategories { get; }

		bool CanBeCreatedExternally { get; }

		/// <summary>
		/// Returns an IOrderPaymentTransaction, the type that IPaymentItem.CompleteOrderTransaction
		/// accepts.
		/// </summary>
		IOrderPaymentTransaction AddCloseInfoEntry(IBaseOrderBuilder orderBuilder, IOrderCloseParameters closeParameters, IPaymentItem paymentItem);

		void SetDocumentPaymentItem(IOrderCloseParameters closeParameters, IPaymentItem paymentItem);

		/// <summary>
		/// Builds from the IOrderPrepayInfo snapshot together with the prepay item and the cash
		/// register.
		/// </summary>
		IOrderPrepayTransaction CreatePrepayTransaction(IOrderPrepayInfo evt, IPaymentItem prepayItem, ICashRegister cashRegister);

		IOrderPrepayClosedTransaction CreatePrepayClosedTransaction(IPaymentItem prepayItem, IUser cashier, ICafeSession cafeSession, Guid orderId, ICashRegister cashRegister, ICashDrawer externalCashDrawer);

		IOrderDonationTransaction CreateDonationTransaction(IPaymentItem item, IUser cashier, ICafeSession cafeSession, Guid orderId);

		/// <summary>
		/// guestId defaults to null; IPaymentItem.GuestId is nullable in the same way.
		/// </summary>
		IPaymentItem GetPaymentItem(Guid? guestId = null);

		PaymentType GetRmsPaymentType();

		/// <summary>
		/// Returns a decimal rather than a bool, so the result is a sum, not a pass or fail answer.
		/// </summary>
		decimal CheckSum(decimal value, IPaymentItem paymentItem, IBaseOrder order, IReadOnlyCollection<IAppliedDiscountItem> discounts, IOrderPrices orderPrices, IOrderTaxes orderTaxes);

		decimal GetMaxPrepaySum(IBaseOrder order, IPaymentItem paymentItem, IOrderPrices orderPrices);

		/// <summary>
		/// Takes currentSum and maxNonCashSum in addition to the same order context that CheckSum
		/// uses.
		/// </summary>
		decimal GetSpecialExactSum(decimal currentSum, decimal maxNonCashSum, IPaymentItem paymentItem, IBaseOrder order, IReadOnlyCollection<IAppliedDiscountItem> discounts, IOrderPrices orderPrices, IOrderTaxes orderTaxes);

		bool CanProcessReturnWithoutOrder();

		ExternalFiscalPaymentTypeGroup GetExternalFiscalPaymentTypeGroup();

		/// <summary>
		/// bankTransactionDetails is an out parameter, so an implementation must assign it on every
		/// normal return; orderId is nullable.
		/// </summary>
		void ProcessReturnWithoutOrder(decimal sum, Guid? orderId, ICashRegister cashRegister, IUser cashier, Action<string> changeProgressBarMessage, out IBankTransactionDetails bankTransactionDetails);

		/// <summary>
		/// The new modifier hides the inherited ConvertTo and returns Brarovo.Data.PaymentType.
		/// </summary>
		new Brarovo.Data.PaymentType ConvertTo();
	}

	/// <summary>
	/// Links a discount type to a payment type by raw Guid ids, with a separate Unbound flag.
	/// </summary>
	public interface IPaymentTypeDiscountConstraint : IServerEntity, IRootEntity
	{
		Guid DiscountTypeId { get; }

		Guid PaymentTypeId { get; }

		bool Unbound { get; }
	}

	/// <summary>
	/// Maps a payment type to a register id string; IsDefaultNonCash marks a mapping as the
	/// non-cash default.
	/// </summary>
	public interface IPaymentTypeToRegisterIdMapping
	{
		IPaymentType PaymentType { get; }

		string RegisterId { get; }

		bool IsDefaultNonCash { get; }
	}
}
