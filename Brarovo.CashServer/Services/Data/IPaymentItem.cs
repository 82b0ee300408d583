/*
 * One payment line of an order, obtained from IPaymentType.GetPaymentItem and mutable through its
 * setters. Its methods work on the order through an IBaseOrderBuilder: AddToEvent writes the item
 * into close parameters, and Process takes a cafe session, cashier, IOrderMultiSaver and lock
 * token. Cancel, Storno and the Rollback methods run the other way. ValidateOrder and
 * ValidateCombinable check the item against the current order, and ValidateSum returns a string
 * for a proposed sum.
 */
using System;
using Brarovo.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Payment;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
	/// Интерфейс для способа оплаты из серверной модели
	/// </summary>
	public interface IPaymentItem : IEntity
	{
		bool IsPreliminary { get; set; }

		decimal Sum { get; set; }

		/// <summary>
		/// MaxSum and MinSum are nullable, so either bound may be absent.
		/// </summary>
		decimal? MaxSum { get; set; }

		decimal? MinSum { get; set; }

		bool IsWaiterDebt { get; set; }

		bool IsExternal { get; set; }

		bool IsProcessedExternally { get; set; }

		bool IsFiscalizedExternally { get; set; }

		bool IsFiscalizedLocally { get; set; }

		bool AsyncProcessSupported { get; }

		/// <summary>
		/// Decided per order, so the same item may answer differently for different orders.
		/// </summary>
		bool CanPaySilently(IBaseOrder order);

		bool IsAutomatic { get; set; }

		Guid CreditCounteragentId { get; set; }

		bool CreditCounteragentCardSlided { get; set; }

		string Comment { get; }

		bool Prepay { get; }

		Guid SessionId { get; set; }

		ICashRegister CashRegister { get; set; }

		PaymentItemStatus Status { get; }

		IPaymentType Type { get; }

		IPaymentType BaseType { get; }

		TaxationSystem TaxationSystem { get; set; }

		CurrencyInfo CurrencyInfo { get; }

		IDonationInfo DonationInfo { get; set; }

		OrganizationDetailsInfo OrganizationDetailsInfo { get; set; }

		IBankTransactionDetails BankTransactionDetails { get; set; }

		Guid? GuestId { get; }

		bool IsProcessedAsDiscount { get; }

		bool IsFiscalizedAsDiscount { get; }

		void AddToEvent(IBaseOrderBuilder orderBuilder, IOrderCloseParameters parameters);

		void CompleteOrderTransaction(IOrderPaymentTransaction orderPaymentTransaction);

		void ValidateOrder(IBaseOrder currentOrder);

		void ValidateCombinable(IBaseOrder currentOrder);

		/// <summary>
		/// isPrepay defaults to true, so a call with no argument sets prepay. Prepay has no setter,
		/// so in this interface this method is the only way to change it.
		/// </summary>
		void SetIsPrepay(bool isPrepay = true);

		void Cancel(IBaseOrderBuilder orderBuilder, ILockedObjectsToken token, ICafeSession cafeSession, IUser cashier,
			Action<string> changeProgressBarMessage = null);

		/// <summary>
		/// Unlike Cancel, Storno returns a string. needSaveOrder defaults to true, and
		/// changeProgressBarMessage defaults to null, so callers may omit it.
		/// </summary>
		string Storno(IBaseOrderBuilder orderBuilder, ILockedObjectsToken token, ICafeSession cafeSession, IUser cashier,
			Action<string> changeProgressBarMessage = null, bool needSaveOrder = true);

		void Process(IBaseOrderBuilder orderBuilder, ICafeSession cafeSession, IUser cashier, IOrderMultiSaver orderSaver,
			ILockedObjectsToken token, Action<string> changeProgressBarMessage = null);
			
		void RollbackProblemPayments(IBaseOrderBuilder orderBuilder, ILockedObjectsToken token);

		void RollbackFailedPayments(IBaseOrderBuilder orderBuilder, ILockedObjectsToken token, IOrderMultiSaver orderSaver);

		bool SupportsResetProcessedStatus { get; }

		/// <summary>
		/// SupportsResetProcessedStatus sits beside this method so callers can test support before
		/// calling it.
		/// </summary>
		void RollbackProcessedStatus(IBaseOrder order);

		bool FailedToRemovePrepayOnStorno { get; set; }

		bool AllowDelete { get; }

		void SetRealType(IConfigurablePaymentType configurablePaymentType);

		string GetSpecialPaymentInfo();

		string GetPaymentTypeWithCurrencyName();

		string GetPaymentTypeWithDonationName();

		string ValidateSum(IBaseOrder order, decimal newSum);

		/// <summary>
		/// GuestId has no setter, so this is how the guest binding changes; a null guestId is
		/// accepted by the signature.
		/// </summary>
		void SetNewGuestId(Guid? guestId);
	}
}
