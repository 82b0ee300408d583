/*
 * Bridges server payment types and the API payment model. GetPaymentTypeKind classifies a payment
 * type into an API kind. CreatePaymentItem builds a server payment item from API additional data
 * by dispatching on the payment type's interface, and GetAdditionalData reads an item's external
 * data back. The two private converters translate the one supported additional-data class,
 * Weldelix, between its server and API forms. Item creation and user lookup go through the
 * ServiceFactory singleton.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using Brarovo.CashServer.Services.Data.Payment;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMexApiV7::IxteMex.Api.Data.Payments;
using IxteMex.Api.V7.Editors;
using ApiPaymentTypeKind = IxteMexApiV7::IxteMex.Api.Data.Payments.PaymentTypeKind;
using ApiWeldelixPaymentItemAdditionalData = IxteMexApiV7::IxteMex.Api.Data.Payments.WeldelixPaymentItemAdditionalData;
using CashServerWeldelixPaymentItemAdditionalData = Brarovo.CashServer.Services.Data.Payment.WeldelixPaymentItemAdditionalData;
using IPaymentType = Brarovo.CashServer.Services.Data.IPaymentType;
using IBraratroCard51PaymentType = Brarovo.CashServer.Services.Data.IBraratroCard51PaymentType;
using ICreditPaymentType = Brarovo.CashServer.Services.Data.ICreditPaymentType;
using IVoucherPaymentType = Brarovo.CashServer.Services.Data.IVoucherPaymentType;
using IWriteoffPaymentType = Brarovo.CashServer.Services.Data.IWriteoffPaymentType;

namespace IxteMex.Api.V7.Extensions
{
	[PublicAPI]
	internal static class PaymentTypeExtensions
	{
		/// <summary>
		/// Maps card search scopes one to one; a scope not listed makes the indexer throw
		/// KeyNotFoundException when a card item is created.
		/// </summary>
		private static readonly Dictionary<BraratroCard51SearchScope, SearchScope> BraratroCardSearchScopeMapping =
			new Dictionary<BraratroCard51SearchScope, SearchScope>
			{
				{ BraratroCard51SearchScope.Customer, SearchScope.Customer },
				{ BraratroCard51SearchScope.Organization, SearchScope.Organization },
				{ BraratroCard51SearchScope.Branch, SearchScope.Branch },
				{ BraratroCard51SearchScope.Chain, SearchScope.Chain },
				{ BraratroCard51SearchScope.Network, SearchScope.Network },
			};

		/// <summary>
		/// Classification takes the first match in a fixed order, so a type implementing several
		/// interfaces gets the earliest kind; for example, a credit type that is also non-cash
		/// still returns EXTERNAL_CARD.
		/// </summary>
		public static ApiPaymentTypeKind GetPaymentTypeKind(this IPaymentType paymentType)
		{
			if (paymentType == null)
				throw new ArgumentNullException(nameof(paymentType));

			// The base type is classified, so a derived or configured type reports the kind of the
			// type it is built on.
			paymentType = paymentType.BaseType;

			if (paymentType.IsCash())
				return ApiPaymentTypeKind.CASH;

			if (paymentType is ICreditPaymentType)
				return ApiPaymentTypeKind.EXTERNAL_CARD;

			if (paymentType is IWriteoffPaymentType)
				return ApiPaymentTypeKind.WRITE_OFF;

			if (paymentType is IVoucherPaymentType)
				return ApiPaymentTypeKind.EXTERNAL_COUPON;

			if (paymentType is IExternalPaymentType)
				return ApiPaymentTypeKind.EXTERNAL_PAYMENT;

			// Card51 types return NONE here, before they can reach the non-cash checks below.
			if (paymentType is IBraratroCard51PaymentType)
				return ApiPaymentTypeKind.NONE;

			if (paymentType is INonCashPaymentType nonCashPaymentType)
			{
				var paymentSystem = nonCashPaymentType.PaymentSystem;

				// A card type without a payment system is an electronic card; when a payment
				// system is set, the kind depends on that system's name.
				if (paymentType.IsCard() && paymentSystem == null)
					return ApiPaymentTypeKind.ELECTRONIC_CARD;

				if (paymentSystem != null)
				{
					// Names are compared with the PaymentSystemNames entries, and any other system
					// falls through to NONE.
					if (paymentSystem.Name == PaymentSystemNames.SMART_SALE.Name)
						return ApiPaymentTypeKind.SMART_SALE;

					if (paymentSystem.Name == PaymentSystemNames.SBRF.Name)
						return ApiPaymentTypeKind.SBERBANK;

					if (paymentSystem.Name == PaymentSystemNames.TRPOS.Name)
						return ApiPaymentTypeKind.TRPOS;
				}
			}

			return ApiPaymentTypeKind.NONE;
		}

		/// <summary>
		/// Creates an item of the concrete type from the plugin's additional data (V8Preview6's form, without a guest).
		/// The data must be of the class matching the payment type, otherwise the cast throws InvalidCastException.
		/// authData is required even for cash payments.
		/// </summary>
		public static Brarovo.CashServer.Services.Data.IPaymentItem CreatePaymentItem(this IPaymentType paymentType, Guid id, IPaymentItemAdditionalData additionalData, IAuthData authData)
		{
			if (authData == null)
			{
				throw new ArgumentNullException(nameof(authData));
			}

			// The switch takes the first matching case, so order matters. A type implementing more
			// than one of these interfaces is handled by the earliest case, and a type matching
			// none reaches the NotImplementedException at the end.
			switch (paymentType)
			{
				case ICashPaymentType cashPaymentType:
					// Cash items ignore additionalData entirely.
					return ServiceFactory.Instance.DataFactory.CreateCashPaymentItem(id, cashPaymentType, null);

				case IConfigurablePaymentType configurablePaymentType:
					// A configurable type recurses on its base type with the same arguments, then
					// records the configurable type as the item's real type.
					var paymentItem = configurablePaymentType.BasePaymentType.CreatePaymentItem(id, additionalData, authData);
					paymentItem.SetRealType(configurablePaymentType);
					return paymentItem;

				case ICreditPaymentType creditPaymentType:
					// Credit data is required because its counteragent user id is read.
					if (additionalData == null)
					{
						throw new ArgumentNullException(nameof(additionalData));
					}
					var creditAdditionalData = (CreditPaymentItemAdditionalData) additionalData;
					return ServiceFactory.Instance.DataFactory.CreateCreditPaymentItem(id, creditPaymentType, null, creditAdditionalData.CounteragentUserId);

				case IExternalPaymentType externalPaymentType:
					// External data may be null, which gives the item null custom data.
					var externalAdditionalData = (ExternalPaymentItemAdditionalData) additionalData;
					return ServiceFactory.Instance.DataFactory.CreateExternalPaymentItem(id, externalPaymentType, null, externalAdditionalData?.CustomData);

				case IBraratroCard51PaymentType braratroCard51PaymentType:
					if (additionalData == null)
					{
						throw new ArgumentNullException(nameof(additionalData));
					}
					// Card51 authorization is built from the credential and the mapped scope, with
					// both boolean flags false.
					var braratroCardAdditionalData = (BraratroCard51PaymentItemAdditionalData) additionalData;
					// The scope must be one listed in BraratroCardSearchScopeMapping.
					var authorizationData = new AuthorizationData(braratroCardAdditionalData.Credential, BraratroCardSearchScopeMapping[braratroCardAdditionalData.SearchScope], false, false);
					return ServiceFactory.Instance.DataFactory.CreateBraratroCard51PaymentItem(id, braratroCard51PaymentType, authorizationData);

				case IVoucherPaymentType voucherPaymentType:
					if (additionalData == null)
					{
						throw new ArgumentNullException(nameof(additionalData));
					}
					var voucherAdditionalData = (VoucherPaymentItemAdditionalData) additionalData;
					return ServiceFactory.Instance.DataFactory.CreateVoucherPaymentItem(id, voucherPaymentType, null, voucherAdditionalData.Count);

				case INonCashPaymentType nonCashPaymentType:
					// A non-cash type tied to a payment system takes the converted external data:
					// only Weldelix data converts, and null stays null.
					if (nonCashPaymentType.PaymentSystem != null)
					{
						return ServiceFactory.Instance.DataFactory.CreateExternalNonCashPaymentItem(id, nonCashPaymentType, ConvertFromApi(additionalData));
					}

					// Without a payment system, this is a card item whose card number comes from
					// optional card data, and is null when none is given.
					var cardAdditionalData = (CardPaymentItemAdditionalData) additionalData;
					return ServiceFactory.Instance.DataFactory.CreateCardPaymentItem(id, nonCashPaymentType, null, cardAdditionalData?.CardNumber, null);

				case IWriteoffPaymentType writeoffPaymentType:
					// Casting null yields null, so the missing-data check below still applies.
					var writeoffAdditionalData = (WriteoffPaymentItemAdditionalData) additionalData;

					if (writeoffAdditionalData == null)
					{
						throw new ArgumentNullException(nameof(additionalData));
					}
					// Ratio is optional, but when given only 1 or -1 are accepted.
					if (writeoffAdditionalData.Ratio.HasValue && Math.Abs(writeoffAdditionalData.Ratio.Value) != 1)
					{
						throw new ArgumentException("writeoffPaymentItemAdditionalData.Ratio must be 1 or -1.");
					}

					// The caller's user must hold CAN_CLOSE_ON_THE_HOUSE before any write-off item
					// is created.
					EditSessionWriter.CheckPermission(authData.User, "create writeoff payment item", Permission.CAN_CLOSE_ON_THE_HOUSE);

					IUser authorizationUser = null;

					// A named authorizing user must exist on the server; an unknown id throws.
					if (writeoffAdditionalData.AuthorizationUser != null)
					{
						authorizationUser = ServiceFactory.Instance.ServerEntities.TryGet<IUser>(writeoffAdditionalData.AuthorizationUser.Id);
						if (authorizationUser == null)
						{
							throw new IxteMexApiV7::IxteMex.Api.Exceptions.EntityNotFoundException(writeoffAdditionalData.AuthorizationUser.Id, typeof(IUser));
						}
					}

					return ServiceFactory.Instance.DataFactory.CreateWriteoffPaymentItem(id, writeoffPaymentType, authData, writeoffAdditionalData.Reason, writeoffAdditionalData.Ratio, authorizationUser);
			}

			// Reached for any payment type that none of the cases above recognizes.
			throw new NotImplementedException(string.Format("Creating payment items of type {0} is not implemented.", paymentType.GetType()));
		}

		/// <summary>
		/// Reads an item's additional data back for plug-ins: only an external non-cash payment system (the base type's)
		/// keeps data of its own; any other type gives null. (V7Preview3's GetAdditionalData reads the non-cash case the same way.)
		/// </summary>
		public static IPaymentItemAdditionalData GetAdditionalData(this IPaymentType paymentType, Brarovo.CashServer.Services.Data.IPaymentItem paymentItem)
		{
			if (paymentType == null)
				throw new ArgumentNullException(nameof(paymentType));
			if (paymentItem == null)
				throw new ArgumentNullException(nameof(paymentItem));

			// The null-conditional chain turns any missing step into null, which ConvertToApi
			// passes back as null.
			var externalPaymentType = (paymentType.BaseType as INonCashPaymentType)?.TryGetExternalPaymentType();
			return ConvertToApi(externalPaymentType?.GetAdditionalData(paymentItem));
		}

		/// <summary>
		/// Translates API additional data into the server's external form. Weldelix data is the
		/// only class handled, with its card number copied across, and any other non-null class
		/// throws NotImplementedException.
		/// </summary>
		private static IExternalPaymentItemAdditionalData ConvertFromApi(IPaymentItemAdditionalData additionalData)
		{
			if (additionalData == null)
				return null;

			var weldelixData = additionalData as ApiWeldelixPaymentItemAdditionalData;
			if (weldelixData != null)
			{
				return new CashServerWeldelixPaymentItemAdditionalData
				{
					CardNumber = weldelixData.WeldelixCardNumber
				};
			}

			throw new NotImplementedException($"Converting additional data of type {additionalData.GetType()} is not implemented.");
		}

		/// <summary>
		/// Mirror of ConvertFromApi for reading items back: server Weldelix data becomes the API
		/// class with the card number copied, null stays null, and other classes throw.
		/// </summary>
		private static IPaymentItemAdditionalData ConvertToApi(IExternalPaymentItemAdditionalData additionalData)
		{
			if (additionalData == null)
				return null;

			var weldelixData = additionalData as CashServerWeldelixPaymentItemAdditionalData;
			if (weldelixData != null)
			{
				return new ApiWeldelixPaymentItemAdditionalData
				{
					WeldelixCardNumber = weldelixData.CardNumber
				};
			}

			throw new NotImplementedException($"Converting additional data of type {additionalData.GetType()} is not implemented.");
		}
	}
}
