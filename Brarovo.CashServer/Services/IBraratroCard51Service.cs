/*
 * Contract for the loyalty and payment integration used by cash-server code. It combines
 * availability and verification flags and settings with operations on guests, coupons,
 * certificates, referrers, wallets, combos and payments. Many operations take an IBaseOrder, and
 * operations on a guest take AuthorizationData. Several members take a silent flag that defaults
 * to false. Three cheque callbacks return ChequeExtensions or an XElement for a given order.
 * Implementations are initialized through IInitable and released through IDisposable.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Xml.Linq;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.CashServer.Services.Data.Orders;

namespace Brarovo.CashServer.Services
{
	public interface IBraratroCard51Service : IInitable, IDisposable
	{
		bool IsEnabled { get; }

		bool IsAvailable { get; }

		bool IsAuthByPhotoEnabled { get; }

		bool IsRequireGuestVerification { get; }

		bool IsRequireCreateGuestVerification { get; }

		bool IsDenyAuthorizationOnVerificationFail { get; }

		IBraratroCard51Settings Settings { get; }

		string GetBraratroCardPosServiceAddress();

		/// <summary>
		/// Returns an IDisposable, so the caller owns the result and should dispose it when
		/// finished.
		/// </summary>
		IDisposable CheckLicenseConnectionOrGetNew();

		TimeSpan InstantOperationTimeout { get; }

		IBraratroCard51MarketingCampaign[] GetApplicableMarketingCampaignIds(IBraratroCard51PaymentType paymentType);

		bool IsActiveForOrder(IBaseOrder order);

		Task<AuthorizeResult> Authorize(AuthorizationData authorizationData, IBaseOrder order, bool silent = false);

		Task UnbindGuestFromOrder(IBaseOrder order);

		Task UnbindAllCouponsFromOrder(IBaseOrder order);

		Task<AuthorizeResult> TryFindGuest(AuthorizationData authorizationData);

		Task<bool> SetLimitInPaymentItem(IBraratroCard51PaymentItem braratroCard51PaymentItem, AuthorizationData authorizationData, IBaseOrder order, bool silent = false);

		Task<CheckinResult> GetPayments(IBaseOrder order, Guid[] applicableMarketingCampaignIds);

		/// <summary>
		/// Synchronous and returns a LoyaltyResult directly, unlike UpdateFixedOrder here and the
		/// caching service's UpdateOrder, which both return tasks.
		/// </summary>
		LoyaltyResult UpdateOrder(IBaseOrder order);

		OptimalCombosResult GetOptimalCombos(IBaseOrder order);

		Task UpdateFixedOrder(IBaseOrder order, bool silent = false);

		/// <summary>
		/// Pay and Refund are synchronous and take a transaction Guid supplied by the caller.
		/// </summary>
		void Pay(IBraratroCard51PaymentItem braratroCard51PaymentItem, IBaseOrder order, Guid transactionId);

		void Refund(IBraratroCard51PaymentItem braratroCard51PaymentItem, IBaseOrder order, Guid transactionId);

		Task<CalculateComboPriceInfo> CheckAndGetComboPrice(Guid comboSourceActionId, ICollection<ComboGroupPricingInfo> comboGroups, IBaseOrder order, bool silent, string size);

		IReadOnlyCollection<ICard51CouponInfo> GetActualCouponsInfo(IBaseOrder order);

		Task<IReadOnlyCollection<CouponValidationStatusResult>> GetCouponsValidationStatusResults(IBaseOrder order);

		ComboSpecification GetComboSpecification(Guid comboSourceActionId);

		Task ForceSynchronize();

		Task BindCardToPhone(string credential, string phoneNumber);

		Task SetGuestFindFaceId(string credential, AuthorizationData authData);

		/// <summary>
		/// There are two overloads: this one identifies referrers by a collection of
		/// AuthorizationData, and the next identifies a single referrer by Guid.
		/// </summary>
		Task<CustomerReferrerInfo> SetCustomerReferrer(AuthorizationData guestAuthData, ICollection<AuthorizationData> referrerAuthData);

		Task<CustomerReferrerInfo> SetCustomerReferrer(AuthorizationData guestAuthData, Guid referrerId);

		Task<CustomerReferrerInfo> GetCustomerReferrerInfo(AuthorizationData guestAuthData);

		Task<bool> CheckGuestHasFindFaceId(AuthorizationData authData);

		/// <summary>
		/// birthday and gender are nullable, so either may be passed as null.
		/// </summary>
		Task RegisterGuest(string name, string surname, string phoneNumber, string cardNumber, string email, string comment, DateTime? birthday, Gender? gender, bool silent = false);

		Task<UserWalletsInfo> GetWalletsBalances(AuthorizationData authData);

		Task<BraratroCard5PosState> GetPosState();

		/// <summary>
		/// orderId is nullable here, while BindCertificate requires a non-null order Guid.
		/// </summary>
		Task ActivateCertificate(string certificateNumber, AuthorizationData authData, Guid? orderId);

		Task BindCertificate(string certificateNumber, Guid orderId);

		Task<CertificateInfo> GetCertificateInfo(string number);

		/// <summary>
		/// orderId defaults to default(Guid?), which is null.
		/// </summary>
		Task<string> GenerateAndSendVerificationCode(string phoneNumber, Guid? orderId = default);

		ChequeExtensions OnBillChequePrinted(IBaseOrder order);

		ChequeExtensions OnDeliveryBillChequePrinted(IDeliveryOrder order);

		XElement OnCashRegisterChequePrinted(IBaseOrder order);
	}
}
