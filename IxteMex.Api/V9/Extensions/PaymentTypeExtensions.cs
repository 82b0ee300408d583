extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using Brarovo.CashServer.Services.Data.Payment;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMexApiV9::IxteMex.Api.Data.Payments;
using CurrencyInfo = Brarovo.CashServer.Services.Data.CurrencyInfo;
using Permission = Brarovo.Data.Permission;
using CardPaymentItemAdditionalData = IxteMexApiV9::IxteMex.Api.Data.Payments.CardPaymentItemAdditionalData;
using CreditPaymentItemAdditionalData = IxteMexApiV9::IxteMex.Api.Data.Payments.CreditPaymentItemAdditionalData;
using ExternalPaymentItemAdditionalData = IxteMexApiV9::IxteMex.Api.Data.Payments.ExternalPaymentItemAdditionalData;
using BraratroCard51PaymentItemAdditionalData = IxteMexApiV9::IxteMex.Api.Data.Payments.BraratroCard51PaymentItemAdditionalData;
using IPaymentItem = Brarovo.CashServer.Services.Data.IPaymentItem;
using IPaymentItemAdditionalData = IxteMexApiV9::IxteMex.Api.Data.Payments.IPaymentItemAdditionalData;
using IPaymentType = Brarovo.CashServer.Services.Data.IPaymentType;
using WeldelixPaymentItemAdditionalData = IxteMexApiV9::IxteMex.Api.Data.Payments.WeldelixPaymentItemAdditionalData;
using VoucherPaymentItemAdditionalData = IxteMexApiV9::IxteMex.Api.Data.Payments.VoucherPaymentItemAdditionalData;
using WriteoffPaymentItemAdditionalData = IxteMexApiV9::IxteMex.Api.Data.Payments.WriteoffPaymentItemAdditionalData;
using IExternalPaymentItemAdditionalData = Brarovo.CashServer.Services.Data.Payment.IExternalPaymentItemAdditionalData;
using IBraratroCard51PaymentType = Brarovo.CashServer.Services.Data.IBraratroCard51PaymentType;

namespace IxteMex.Api.V9.Extensions
{
	/// <summary>
	/// Maps cash-server payment types, payment items and card search scopes onto their plugin API
	/// counterparts.
	/// </summary>
	internal static class PaymentTypeExtensions
	{
		public static PaymentTypeKind GetPaymentTypeKind(this IPaymentType paymentType)
		{
			if (paymentType == null)
			{
				throw new ArgumentNullException("paymentType");
			}

			// Classification uses the base type, so a configured payment type is reported by the
			// kind of the type it is built on.
			paymentType = paymentType.BaseType;

			// V9's kinds (the V9 previews' mapping): cash and the specific interfaces are tested
			// before the generic non-cash branch, which would otherwise match first.
			if (paymentType.IsCash())
				return PaymentTypeKind.Cash;

			if (paymentType is ICreditPaymentType)
				return PaymentTypeKind.CounteragentUser;

			if (paymentType is IWriteoffPaymentType)
				return PaymentTypeKind.Writeoff;

			if (paymentType is IVoucherPaymentType)
				return PaymentTypeKind.Voucher;

			if (paymentType is IExternalPaymentType)
				return PaymentTypeKind.ExternalBraratroNet;

			if (paymentType is IBraratroCard51PaymentType)
				return PaymentTypeKind.NoPayment;

			var nonCashPaymentType = paymentType as INonCashPaymentType;
			if (nonCashPaymentType == null)
				return PaymentTypeKind.NoPayment;

			var paymentSystem = nonCashPaymentType.PaymentSystem;
			// A card without a payment system is a card; with one, the system's name decides.
			if (paymentType.IsCard() && paymentSystem == null)
				return PaymentTypeKind.Card;

			if (paymentSystem != null)
			{
				if (paymentSystem.Name == PaymentSystemNames.SMART_SALE.Name)
					return PaymentTypeKind.SmartSale;

				if (paymentSystem.Name == PaymentSystemNames.SBRF.Name)
					return PaymentTypeKind.SberbankTerminal;

				if (paymentSystem.Name == PaymentSystemNames.TRPOS.Name)
					return PaymentTypeKind.FastLaneBank;
			}

			return PaymentTypeKind.NoPayment;
		}

		/// <summary>
		/// The plug-in's view of a payment item's data: cash and unknown types yield null. The item
		/// is cast to the interface matching the type, so a mismatched pair throws.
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
					return configurablePaymentType.BasePaymentType.GetAdditionalData(paymentItem);

				case ICreditPaymentType creditPaymentType:
					return new CreditPaymentItemAdditionalData { CounteragentUserId = paymentItem.CreditCounteragentId };

				case IExternalPaymentType externalPaymentType:
					return new ExternalPaymentItemAdditionalData { CustomData = ((IExternalPaymentItem) paymentItem).CustomData };

				case IBraratroCard51PaymentType braratroCard51PaymentType:
					var braratroCard51PaymentItem = (IBraratroCard51PaymentItem) paymentItem;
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
					// Null when the type has no external payment type or that type returns no
					// data.
					return ConvertToApi(nonCashPaymentType.TryGetExternalPaymentType()?.GetAdditionalData(paymentItem));

				case IWriteoffPaymentType writeoffPaymentType:
					var writeoffPaymentItem = (IWriteoffPaymentItem) paymentItem;
					return new WriteoffPaymentItemAdditionalData { Reason = writeoffPaymentItem.Reason, Ratio = writeoffPaymentItem.Ratio };
			}

			return null;
		}

		/// <summary>
		/// Builds a payment item for the given type (as V10's; the write-off permission check is
		/// EditSessionWriter's); authData is required for every kind, even
		/// though only write-off uses it.
		/// </summary>
		public static IPaymentItem CreatePaymentItem(this IPaymentType paymentType, Guid id, IPaymentItemAdditionalData additionalData, Guid? guestId, IAuthData authData, CurrencyInfo currencyInfo = null)
		{
			if (authData == null)
			{
				throw new ArgumentNullException("authData");
			}

			var cashPaymentType = paymentType as ICashPaymentType;
			if (cashPaymentType != null)
			{
				return ServiceFactory.Instance.DataFactory.CreateCashPaymentItem(id, cashPaymentType, guestId, currencyInfo);
			}

			var configurablePaymentType = paymentType as IConfigurablePaymentType;
			if (configurablePaymentType != null)
			{
				// A configurable type recurses into its base type, then the item's real type is
				// set back to the configurable one.
				var paymentItem = CreatePaymentItem(configurablePaymentType.BasePaymentType, id, additionalData, guestId, authData, currencyInfo);
				paymentItem.SetRealType(configurablePaymentType);
				return paymentItem;
			}

			var creditPaymentType = paymentType as ICreditPaymentType;
			if (creditPaymentType != null)
			{
				if (additionalData == null)
				{
					throw new ArgumentNullException("additionalData");
				}

				// A direct cast, so additional data of the wrong class throws InvalidCastException
				// rather than ArgumentException.
				var creditData = (CreditPaymentItemAdditionalData) additionalData;
				return ServiceFactory.Instance.DataFactory.CreateCreditPaymentItem(id, creditPaymentType, guestId, creditData.CounteragentUserId);
			}

			var externalPaymentType = paymentType as IExternalPaymentType;
			if (externalPaymentType != null)
			{
				// External items accept null additional data and pass null custom data through.
				return ServiceFactory.Instance.DataFactory.CreateExternalPaymentItem(id, externalPaymentType, guestId,
					((ExternalPaymentItemAdditionalData) additionalData)?.CustomData);
			}

			var braratroCard51PaymentType = paymentType as IBraratroCard51PaymentType;
			if (braratroCard51PaymentType != null)
			{
				if (additionalData == null)
				{
					throw new ArgumentNullException("additionalData");
				}

				var braratroCardAdditionalData = (BraratroCard51PaymentItemAdditionalData) additionalData;
				var braratroCard51AuthorizationData = new AuthorizationData(
					braratroCardAdditionalData.Credential,
					BraratroCardSearchScopeMapping[braratroCardAdditionalData.SearchScope],
					false,
					false);

				return ServiceFactory.Instance.DataFactory.CreateBraratroCard51PaymentItem(
					id,
					braratroCard51PaymentType,
					braratroCard51AuthorizationData);
			}

			var voucherPaymentType = paymentType as IVoucherPaymentType;
			if (voucherPaymentType != null)
			{
				if (additionalData == null)
				{
					throw new ArgumentNullException("additionalData");
				}

				return ServiceFactory.Instance.DataFactory.CreateVoucherPaymentItem(
					id,
					voucherPaymentType,
					guestId,
					((VoucherPaymentItemAdditionalData) additionalData).Count);
			}

			var nonCashPaymentType = paymentType as INonCashPaymentType;
			if (nonCashPaymentType != null)
			{
				// ReSharper disable once InvertIf
				if (nonCashPaymentType.PaymentSystem != null)
				{
					// external payment
					return ServiceFactory.Instance.DataFactory.CreateExternalNonCashPaymentItem(id, nonCashPaymentType, ConvertFromApi(additionalData));
				}
				// card payment
				return ServiceFactory.Instance.DataFactory.CreateCardPaymentItem(id, nonCashPaymentType, guestId, (CardPaymentItemAdditionalData) additionalData == null ? null : ((CardPaymentItemAdditionalData) additionalData).CardNumber, (CardPaymentItemAdditionalData) additionalData == null ? null : ((CardPaymentItemAdditionalData) additionalData).CustomData, (CardPaymentItemAdditionalData) additionalData == null ? null : ((CardPaymentItemAdditionalData) additionalData).CardType);
			}

			var writeoffPaymentType = paymentType as IWriteoffPaymentType;
			if (writeoffPaymentType != null)
			{
				var braratroWriteoffPaymentItemAdditionalData = (WriteoffPaymentItemAdditionalData) additionalData;
				if (braratroWriteoffPaymentItemAdditionalData == null)
				{
					throw new ArgumentNullException("additionalData");
				}

				if (braratroWriteoffPaymentItemAdditionalData.Ratio.HasValue)
				{
					// Ratio, when given, must be exactly 1 or -1; null is allowed and passed on
					// unchanged.
					if (Math.Abs(braratroWriteoffPaymentItemAdditionalData.Ratio.Value) != 1)
					{
						throw new ArgumentException("writeoffPaymentItemAdditionalData.Ratio must be 1 or -1.");
					}
				}

				// Permission is checked against the authorising user before the optional
				// authorization user is resolved.
				if (!authData.User.Allowed(Permission.CAN_CLOSE_ON_THE_HOUSE))
					throw new IxteMexApiV9::IxteMex.Api.Exceptions.PermissionDeniedException(
						$"Access denied. User {authData.User.Name} ({authData.User.Id}) must have all of {Permission.CAN_CLOSE_ON_THE_HOUSE.LocalName} permissions to create writeoff payment item.",
						new[] { Permission.CAN_CLOSE_ON_THE_HOUSE.Code }, new[] { Permission.CAN_CLOSE_ON_THE_HOUSE.LocalName });

				IUser authorizationUser = null;
				if (braratroWriteoffPaymentItemAdditionalData.AuthorizationUser != null)
				{
					// The authorization user is looked up by id on the server; an unknown id
					// throws EntityNotFoundException.
					authorizationUser = ServiceFactory.Instance.ServerEntities.TryGet<IUser>(braratroWriteoffPaymentItemAdditionalData.AuthorizationUser.Id);
					if (authorizationUser == null)
					{
						throw new IxteMexApiV9::IxteMex.Api.Exceptions.EntityNotFoundException(braratroWriteoffPaymentItemAdditionalData.AuthorizationUser.Id, typeof (IUser));
					}
				}
				return ServiceFactory.Instance.DataFactory.CreateWriteoffPaymentItem(
					id,
					writeoffPaymentType,
					authData,
					braratroWriteoffPaymentItemAdditionalData.Reason,
					braratroWriteoffPaymentItemAdditionalData.Ratio,
					authorizationUser);
			}

			// Reached for any type matching none of the branches above.
			throw new NotSupportedException(
				string.Format("Creating payment items of type {0} is not implemented.", paymentType.GetType()));
		}

		private static IExternalPaymentItemAdditionalData ConvertFromApi(IPaymentItemAdditionalData additionalData)
		{
			if (additionalData == null) return null;
			var weldelixAdditionalData = additionalData as WeldelixPaymentItemAdditionalData;
			if (weldelixAdditionalData != null)
			{
				return new Brarovo.CashServer.Services.Data.Payment.WeldelixPaymentItemAdditionalData { CardNumber = weldelixAdditionalData.WeldelixCardNumber };
			}
			throw new NotSupportedException(string.Format("Converting additional data of type {0} is not implemented.", additionalData.GetType()));
		}

		/// <summary>
		/// Null gives null; only Weldelix data converts.
		/// </summary>
		private static IPaymentItemAdditionalData ConvertToApi(IExternalPaymentItemAdditionalData additionalData)
		{
			if (additionalData == null) return null;
			var weldelixAdditionalData = additionalData as Brarovo.CashServer.Services.Data.Payment.WeldelixPaymentItemAdditionalData;
			if (weldelixAdditionalData != null)
			{
				return new WeldelixPaymentItemAdditionalData { WeldelixCardNumber = weldelixAdditionalData.CardNumber };
			}
			throw new NotImplementedException(string.Format("Converting additional data of type {0} is not implemented.", additionalData.GetType()));
		}
		
		/// <summary>
		/// Every server search scope read back must be here: GetAdditionalData looks the API scope up
		/// without a fallback.
		/// </summary>
		private static readonly Dictionary<IxteMexApiV9::IxteMex.Api.Data.Payments.BraratroCard51SearchScope, Brarovo.CashServer.Services.Data.BraratroCard51.SearchScope> BraratroCardSearchScopeMapping =
			new Dictionary<IxteMexApiV9::IxteMex.Api.Data.Payments.BraratroCard51SearchScope, Brarovo.CashServer.Services.Data.BraratroCard51.SearchScope>
			{
				{ IxteMexApiV9::IxteMex.Api.Data.Payments.BraratroCard51SearchScope.Personnel, Brarovo.CashServer.Services.Data.BraratroCard51.SearchScope.Personnel },
				{ IxteMexApiV9::IxteMex.Api.Data.Payments.BraratroCard51SearchScope.Discount, Brarovo.CashServer.Services.Data.BraratroCard51.SearchScope.Discount },
				{ IxteMexApiV9::IxteMex.Api.Data.Payments.BraratroCard51SearchScope.StoredValue, Brarovo.CashServer.Services.Data.BraratroCard51.SearchScope.StoredValue },
				{ IxteMexApiV9::IxteMex.Api.Data.Payments.BraratroCard51SearchScope.Weldelix, Brarovo.CashServer.Services.Data.BraratroCard51.SearchScope.Weldelix },
				{ IxteMexApiV9::IxteMex.Api.Data.Payments.BraratroCard51SearchScope.ExternalIntegration, Brarovo.CashServer.Services.Data.BraratroCard51.SearchScope.ExternalIntegration },
			};
	}
}
