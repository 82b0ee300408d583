/*
 * Maps the cash server's payment types and items to and from the API's payment data for the V10
 * preview. GetPaymentTypeKind sorts a type into an API kind by testing its base type.
 * CreatePaymentItem builds a server item from API additional data, and GetAdditionalData reads
 * that data back out of an existing item. Both dispatch on the type's interface in a fixed order,
 * so a type that implements several interfaces takes the first match. Configurable types recurse
 * into their base type, and Weldelix data and BraratroCard51 search scopes go through the private
 * converters and the scope mapping.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using Brarovo.CashServer.Services.Data.Payment;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMexApiV10::IxteMex.Api.Data.Payments;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMex.Api.V10Preview2.Editors;
using IExternalPaymentItemAdditionalData = Brarovo.CashServer.Services.Data.Payment.IExternalPaymentItemAdditionalData;
using CurrencyInfo = Brarovo.CashServer.Services.Data.CurrencyInfo;
using IPaymentItem = Brarovo.CashServer.Services.Data.IPaymentItem;
using IPaymentType = Brarovo.CashServer.Services.Data.IPaymentType;
using IBraratroCard51PaymentType = Brarovo.CashServer.Services.Data.IBraratroCard51PaymentType;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
	internal static class PaymentTypeExtensions
	{
		#region Methods

		/// <summary>
		/// Returns total payment type kind
		/// </summary>
		public static PaymentTypeKind GetPaymentTypeKind(this IPaymentType paymentType)
		{
			if (paymentType == null)
				throw new ArgumentNullException(nameof(paymentType));

			// The kind is taken from the base type, not the type itself, so a configurable type
			// reports the kind of the type it wraps.
			var basicType = paymentType.BaseType;
			if (basicType.IsCash())
				return PaymentTypeKind.Cash;
			
			if (basicType is ICreditPaymentType)
				return PaymentTypeKind.Credit;

			if (basicType is IWriteoffPaymentType)
				return PaymentTypeKind.Writeoff;

			if (basicType is IVoucherPaymentType)
				return PaymentTypeKind.Voucher;

			if (basicType is IExternalPaymentType)
				return PaymentTypeKind.External;

			// BraratroCard51 types are caught here, before the generic non-cash branch, and
			// reported as Unknown.
			if (basicType is IBraratroCard51PaymentType)
				return PaymentTypeKind.Unknown;

			{
				var nonCasPaymentType = basicType as INonCashPaymentType;
				if (nonCasPaymentType != null)
				{
					var paymentSystem = nonCasPaymentType.PaymentSystem;

					// A card type without a payment system is a plain Card. A card type that has a
					// payment system falls through to the name checks below.
					if (basicType.IsCard())
					{
						if(paymentSystem == null)
							return PaymentTypeKind.Card;
					}

					if (paymentSystem != null)
					{
						// Payment systems are matched by name only. A non-cash type whose system
						// has any other name, or a non-card type with no system, ends as Unknown.
						if (paymentSystem.Name == PaymentSystemNames.SMART_SALE.Name)
							return PaymentTypeKind.SmartSale;
						if (paymentSystem.Name == PaymentSystemNames.SBRF.Name)
							return PaymentTypeKind.SberBank;
						if (paymentSystem.Name == PaymentSystemNames.TRPOS.Name)
							return PaymentTypeKind.TrPos;
					}

					return PaymentTypeKind.Unknown;
				}
			}

			return PaymentTypeKind.Unknown;
		}

		/// <summary>
		/// Creates payment item by payment type and payment item additional data
		/// </summary>
		/// <param name="paymentType">Payment type</param>
		/// <param name="id">Item id</param>
		/// <param name="additionalData">Payment item additional data</param>
		/// <param name="guestId">Guest id</param>
		/// <param name="authData">Auth data - credential and user</param>
		/// <param name="currencyInfo">Currency info (base currency if currency info is not set)</param>
		public static IPaymentItem CreatePaymentItem(
			this IPaymentType paymentType,
			Guid id,
			IPaymentItemAdditionalData additionalData,
			Guid? guestId,
			IAuthData authData,
			CurrencyInfo currencyInfo = null)
		{
			if (authData == null)
				throw new ArgumentNullException(nameof(authData));

			// Cash items ignore additionalData and authData. The currency is passed on, and a null
			// currency means the base currency.
			if (paymentType is ICashPaymentType cashPaymentType)
				return ServiceFactory.Instance.DataFactory.CreateCashPaymentItem(
					id: id,
					paymentType: cashPaymentType,
					guestId: guestId,
					currencyInfo: currencyInfo);

			if (paymentType is IConfigurablePaymentType configurablePaymentType)
			{
				// A configurable type builds its item through its base type with the same
				// arguments. SetRealType then records the configurable type on that item, so
				// callers still see the type they passed in.
				var paymentItem = configurablePaymentType.BasePaymentType.CreatePaymentItem(
					id, additionalData, guestId, authData, currencyInfo);
				paymentItem.SetRealType(configurablePaymentType);
				return paymentItem;
			}

			if (paymentType is ICreditPaymentType creditPaymentType)
			{
				if (additionalData == null)
					throw new ArgumentNullException(nameof(additionalData));

				// This is a hard cast, so additional data of any other kind throws
				// InvalidCastException rather than yielding null. The voucher and BraratroCard51
				// branches behave the same way.
				var creditAdditionalData = (CreditPaymentItemAdditionalData) additionalData;
				return ServiceFactory.Instance.DataFactory.CreateCreditPaymentItem(
					id: id,
					paymentType: creditPaymentType,
					guestId: guestId,
					counteragentUserId: creditAdditionalData.CounteragentUserId);
			}

			if (paymentType is IExternalPaymentType externalPaymentType)
			{
				// Unlike the other branches, null additional data is allowed here: the cast of
				// null gives null, and the item gets null custom data.
				var externalAdditionalData = (ExternalPaymentItemAdditionalData) additionalData;
				return ServiceFactory.Instance.DataFactory.CreateExternalPaymentItem(
					id: id,
					paymentType: externalPaymentType,
					guestId: guestId,
					customData: externalAdditionalData?.CustomData);
			}

			if (paymentType is IBraratroCard51PaymentType braratroCard51PaymentType)
			{
				if (additionalData == null)
					throw new ArgumentNullException(nameof(additionalData));

				var braratroCard51AdditionalData = (BraratroCard51PaymentItemAdditionalData) additionalData;
				// The scope lookup throws KeyNotFoundException for a scope missing from
				// BraratroCardSearchScopeMapping. The phone-verified and card-rolling flags are
				// always false for items created here, and no guest id is passed.
				var authorizationData = new AuthorizationData(
					credential: braratroCard51AdditionalData.Credential,
					searchScope: BraratroCardSearchScopeMapping[braratroCard51AdditionalData.SearchScope],
					phoneNumberVerified: false, byCardRolling: false);
				return ServiceFactory.Instance.DataFactory.CreateBraratroCard51PaymentItem(
					id: id,
					paymentType: braratroCard51PaymentType,
					authorizationData: authorizationData);
			}

			if (paymentType is IVoucherPaymentType voucherPaymentType)
			{
				if (additionalData == null)
					throw new ArgumentNullException(nameof(additionalData));

				var voucherAdditionalData = (VoucherPaymentItemAdditionalData) additionalData;
				return ServiceFactory.Instance.DataFactory.CreateVoucherPaymentItem(
					id: id,
					paymentType: voucherPaymentType,
					guestId: guestId,
					count: voucherAdditionalData.Count);
			}

			if (paymentType is INonCashPaymentType nonCashPaymentType)
			{
				if (nonCashPaymentType.PaymentSystem != null)
				{
					// A non-cash type with a payment system becomes an external non-cash item. Its
					// data goes through ConvertFromApi, so only null or Weldelix data is accepted,
					// and the guest id is not passed.
					return ServiceFactory.Instance.DataFactory.CreateExternalNonCashPaymentItem(
						id,
						nonCashPaymentType,
						ConvertFromApi(additionalData));
				}
				// non cash type

				var cardAdditionalData = (CardPaymentItemAdditionalData) additionalData;
				// Without a payment system this is a manual card item. Null or missing data leaves
				// the card number, custom data and card type null.
				return ServiceFactory.Instance.DataFactory.CreateCardPaymentItem(
					id: id,
					paymentType: nonCashPaymentType,
					guestId: guestId,
					cardNumber: cardAdditionalData?.CardNumber,
					customData: cardAdditionalData?.CustomData,
					cardType: cardAdditionalData?.CardType);
			}

			if (paymentType is IWriteoffPaymentType writeoffPaymentType)
			{
				var writeoffPaymentItemAdditionalData = (WriteoffPaymentItemAdditionalData) additionalData;
				if (writeoffPaymentItemAdditionalData == null)
					throw new ArgumentNullException(nameof(additionalData));

				// A ratio may be absent, 1 or -1. For example, a ratio of 2 gives Math.Abs(2) = 2,
				// which is not 1, so it throws.
				if (writeoffPaymentItemAdditionalData.Ratio.HasValue &&
					Math.Abs(writeoffPaymentItemAdditionalData.Ratio.Value) != 1)
					throw new ArgumentException("writeoffPaymentItemAdditionalData.Ratio must be 1 or -1.");			

				// The permission is checked against the calling user from authData before any
				// authorization-user lookup. A user without the permission fails here, even when
				// the rest of the request is valid.
				EditSessionWriter.CheckPermission(
					user: authData.User, actionPermissionNeededFor: "create writeoff payment item",
					permission: Permission.CAN_CLOSE_ON_THE_HOUSE);

				IUser authorizationUser = null;
				if (writeoffPaymentItemAdditionalData.AuthorizationUser != null)
				{
					// The optional authorization user is looked up by id among the server
					// entities. An id that is not found throws EntityNotFoundException instead of
					// creating the item without that user.
					authorizationUser = ServiceFactory.Instance.ServerEntities.TryGet<IUser>(
						writeoffPaymentItemAdditionalData.AuthorizationUser.Id);
					if (authorizationUser == null)
						throw new EntityNotFoundException(
							writeoffPaymentItemAdditionalData.AuthorizationUser.Id, typeof(IUser));
				}
				return ServiceFactory.Instance.DataFactory.CreateWriteoffPaymentItem(
					id: id,
					paymentType: writeoffPaymentType,
					authData: authData,
					reason: writeoffPaymentItemAdditionalData.Reason,
					ratio: writeoffPaymentItemAdditionalData.Ratio,
					authorizationUser: authorizationUser);
			}

			// Reached by any type that matches none of the interfaces above.
			throw new NotImplementedException(
				$"Creating payment items of type {paymentType.GetType()} is not implemented.");
		}
		/// <summary>
		/// (V10's; the preview's Projector reads it.)
		/// Reverse of CreatePaymentItem: cash and unknown types yield null. The item is cast to the
		/// interface matching the type, so a mismatched pair throws.
		/// </summary>
		public static IPaymentItemAdditionalData GetAdditionalData(this IPaymentType paymentType, IPaymentItem paymentItem)
		{
			if (paymentType == null)
			{
				throw new ArgumentNullException(nameof(paymentType));
			}
			if (paymentItem == null)
			{
				throw new ArgumentNullException(nameof(paymentItem));
			}

			switch (paymentType)
			{
				case ICashPaymentType cashPaymentType:
					return null;

				case IConfigurablePaymentType configurablePaymentType:
					// Recurses the same way CreatePaymentItem does, so a configurable type returns
					// the data of its base type.
					return configurablePaymentType.BasePaymentType.GetAdditionalData(paymentItem);

				case ICreditPaymentType creditPaymentType:
					// Credit data comes straight from the base item interface, with no cast, so
					// this branch cannot throw on a mismatched item.
					return new CreditPaymentItemAdditionalData { CounteragentUserId = paymentItem.CreditCounteragentId };

				case IExternalPaymentType externalPaymentType:
					return new ExternalPaymentItemAdditionalData { CustomData = ((IExternalPaymentItem) paymentItem).CustomData };

				case IBraratroCard51PaymentType braratroCard51PaymentType:
					var braratroCard51PaymentItem = (IBraratroCard51PaymentItem) paymentItem;
					// An item without authorization data yields null rather than partial data.
					if (braratroCard51PaymentItem.AuthorizationData == null)
					{
						return null;
					}
					return new BraratroCard51PaymentItemAdditionalData
					{
						Credential = braratroCard51PaymentItem.AuthorizationData.Credential,
						SearchScope = BraratroCardSearchScopeMapping.First(p => p.Value == braratroCard51PaymentItem.AuthorizationData.SearchScope).Key
					};

				case IVoucherPaymentType voucherPaymentType:
					return new VoucherPaymentItemAdditionalData { Count = ((IVoucherPaymentItem) paymentItem).Count };

				case INonCashPaymentType nonCashPaymentType:
					if (nonCashPaymentType.PaymentSystem == null)
					{
						var cardPaymentItem = (IManualCardPaymentItem) paymentItem;

						// A missing card number is returned as an empty string, never null.
						return new CardPaymentItemAdditionalData { CardNumber = cardPaymentItem.CardNumber ?? string.Empty };
					}
					// Data for a non-cash type with a payment system comes from its external
					// payment type. A missing external type gives null, and the result then goes
					// through ConvertToApi.
					return ConvertToApi(nonCashPaymentType.TryGetExternalPaymentType()?.GetAdditionalData(paymentItem));

				case IWriteoffPaymentType writeoffPaymentType:
					var writeoffPaymentItem = (IWriteoffPaymentItem) paymentItem;
					// Only the reason and ratio are returned. The authorization user accepted by
					// CreatePaymentItem is not read back.
					return new WriteoffPaymentItemAdditionalData { Reason = writeoffPaymentItem.Reason, Ratio = writeoffPaymentItem.Ratio };
			}

			return null;
		}
		#endregion

		#region Auxiliary

		/// <summary>
		/// Converts from API <see cref="IPaymentItemAdditionalData"/> to internal <see cref="IExternalPaymentItemAdditionalData"/>
		/// </summary>
		private static IExternalPaymentItemAdditionalData ConvertFromApi(
			IPaymentItemAdditionalData additionalData)
		{
			// Null passes through as null; any kind other than Weldelix data throws.
			if (additionalData == null)
				return null;

			// The name is fully qualified because the API and the server both define a
			// WeldelixPaymentItemAdditionalData type. Only the card number is carried across.
			var weldelixAdditionalData = additionalData as IxteMexApiV10::IxteMex.Api.Data.Payments.WeldelixPaymentItemAdditionalData;
			if (weldelixAdditionalData != null)
				return new Brarovo.CashServer.Services.Data.Payment.WeldelixPaymentItemAdditionalData { CardNumber = weldelixAdditionalData.WeldelixCardNumber };


			throw new NotImplementedException(
				$"Converting additional data of type {additionalData.GetType()} is not implemented.");
		}

		/// <summary>
		/// Converts from internal <see cref="IExternalPaymentItemAdditionalData"/> to API <see cref="IPaymentItemAdditionalData"/>
		/// </summary>
		private static IPaymentItemAdditionalData ConvertToApi(
			IExternalPaymentItemAdditionalData additionalData)
		{
			if (additionalData == null)
				return null;

			// Mirrors ConvertFromApi: null stays null, Weldelix data maps its card number back,
			// and any other kind throws.
			var weldelixAdditionalData = additionalData as Brarovo.CashServer.Services.Data.Payment.WeldelixPaymentItemAdditionalData;
			if (weldelixAdditionalData != null)
				return new IxteMexApiV10::IxteMex.Api.Data.Payments.WeldelixPaymentItemAdditionalData { WeldelixCardNumber = weldelixAdditionalData.CardNumber };


			throw new NotImplementedException(
				$"Converting additional data of type {additionalData.GetType()} is not implemented.");
		}
		#endregion

		#region Fields

		/// <summary>
		/// Must list every BraratroCard51SearchScope value that callers may send; others fail on
		/// lookup in CreatePaymentItem.
		/// </summary>
		private static readonly Dictionary<BraratroCard51SearchScope, SearchScope> BraratroCardSearchScopeMapping =
			new Dictionary<BraratroCard51SearchScope, SearchScope>
			{
				{BraratroCard51SearchScope.Personnel, SearchScope.Personnel},
				{BraratroCard51SearchScope.Discount, SearchScope.Discount},
				{BraratroCard51SearchScope.StoredValue, SearchScope.StoredValue},
				{BraratroCard51SearchScope.Weldelix, SearchScope.Weldelix},
				{BraratroCard51SearchScope.ExternalIntegration, SearchScope.ExternalIntegration},
			};
		#endregion
	}
}
