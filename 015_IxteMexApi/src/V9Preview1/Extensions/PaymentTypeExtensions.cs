/*
 * Translates cash-server payment types and payment item data to and from the API payment model.
 * GetPaymentTypeKind classifies a payment type by its base type into an API kind.
 * CreatePaymentItem picks a ServiceFactory data factory call by the payment type's runtime
 * interface, unwrapping configurable types by recursion and casting the API additional data to the
 * subclass each kind expects. ConvertFromApi and ConvertToApi translate external-system additional
 * data between the API and cash-server classes, and both use the card external id type table, one
 * by key and one by value. The static tables are read with lookups that throw when a key or value
 * is missing.
 */
namespace IxteMex.Api.V9Preview1.Extensions
{
	extern alias CS;
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Brarovo.CashServer.Services.Extensions;
	using IxteMex.Api.Data.Payments;

	using BraratroCard51SearchScope = Data.Payments.BraratroCard51SearchScope;
	using BraratroCard51SearchScopeCashServer = CashServer.Services.Data.BraratroCard51.SearchScope;
	using BraratroNetCardExternalIdType = Data.Payments.BraratroNetCardExternalIdType;
	using BraratroNetExternalIdType = CashServer.Services.Data.Payment.BraratroNetExternalIdType;
	using IPaymentItem = CashServer.Services.Data.IPaymentItem;
	using IPaymentSystem = CashServer.Services.Data.IPaymentSystem;
	using IPaymentType = CashServer.Services.Data.IPaymentType;
	using IUser = CashServer.Services.Data.IUser;
	using PaymentTypeKind = Data.Payments.PaymentTypeKind;
	using PaymentTypeKindExtensions = CashServer.Services.Extensions.PaymentTypeExtensions;
	using ServiceFactory = CashServer.Services.ServiceFactory;
	using IBraratroCard51PaymentItem = CashServer.Services.Data.BraratroCard51.IBraratroCard51PaymentItem;
	using AuthorizationData = CashServer.Services.Data.BraratroCard51.AuthorizationData;
	using Brarovo.Data;
	using IxteMex.Api.V9Preview1.Editors;
	using IxteMex.Api.Exceptions;

	internal static class PaymentTypeExtensions
	{
		/// <summary>
		/// Interfaces are tested in order: cash, credit, write-off, voucher, external, then
		/// Braratro card 51. A type that implements several interfaces gets the first match.
		/// Non-cash types then resolve to Card or to a named payment system, and anything else is
		/// NoPayment.
		/// </summary>
		public static PaymentTypeKind GetPaymentTypeKind(this CashServer.Services.Data.IPaymentType paymentType)
		{
			if (paymentType == null)
				throw new ArgumentNullException(nameof(paymentType));

			// Every check below looks at the base type rather than at the type that was passed in.
			paymentType = paymentType.BaseType;

			if (paymentType.IsCash())
				return PaymentTypeKind.Cash;

			if (paymentType is CashServer.Services.Data.ICreditPaymentType)
				return PaymentTypeKind.CounteragentUser;
			if (paymentType is CashServer.Services.Data.IWriteoffPaymentType)
				return PaymentTypeKind.Writeoff;
			if (paymentType is CashServer.Services.Data.IVoucherPaymentType)
				return PaymentTypeKind.Voucher;
			if (paymentType is CashServer.Services.Data.IExternalPaymentType)
				return PaymentTypeKind.ExternalBraratroNet;

			// Braratro card 51 types are reported as NoPayment on purpose, before the non-cash
			// branch could classify them as a card.
			if (paymentType is CashServer.Services.Data.IBraratroCard51PaymentType)
				return PaymentTypeKind.NoPayment;

			// Only non-cash types go further; any other type that reaches this point is NoPayment.
			var nonCashPaymentType = paymentType as CashServer.Services.Data.INonCashPaymentType;
			if (nonCashPaymentType == null)
				return PaymentTypeKind.NoPayment;

			var paymentSystem = nonCashPaymentType.PaymentSystem;
			// A card type with no payment system is a plain Card. A card type with a system, or a
			// non-card type with one, goes on to the name checks.
			if (paymentType.IsCard() && paymentSystem == null)
				return PaymentTypeKind.Card;

			if (paymentSystem != null)
			{
				// The system name is compared with PaymentSystemNames constants; a name that
				// matches none of the three falls through to NoPayment.
				if (paymentSystem.Name == PaymentSystemNames.SmartSale)
					return PaymentTypeKind.SmartSale;

				if (paymentSystem.Name == PaymentSystemNames.Sbrf)
					return PaymentTypeKind.SberbankTerminal;

				if (paymentSystem.Name == PaymentSystemNames.Trpos)
					return PaymentTypeKind.FastLaneBank;
			}

			return PaymentTypeKind.NoPayment;
		}

		/// <summary>
		/// Maps the five API card search scopes one to one onto the cash-server scopes of the same
		/// names.
		/// </summary>
		private static readonly Dictionary<BraratroCard51SearchScope, BraratroCard51SearchScopeCashServer> BraratroCardSearchScopeMapping =
			new Dictionary<BraratroCard51SearchScope, BraratroCard51SearchScopeCashServer>
			{
				{ BraratroCard51SearchScope.UserCards, BraratroCard51SearchScopeCashServer.UserCards },
				{ BraratroCard51SearchScope.OrganizationCards, BraratroCard51SearchScopeCashServer.OrganizationCards },
				{ BraratroCard51SearchScope.GroupCards, BraratroCard51SearchScopeCashServer.GroupCards },
				{ BraratroCard51SearchScope.BonusCards, BraratroCard51SearchScopeCashServer.BonusCards },
				{ BraratroCard51SearchScope.Users, BraratroCard51SearchScopeCashServer.Users }
			};

		/// <summary>
		/// Picks the factory call by the runtime interface of paymentType, tested in the order
		/// below. authData is required for every kind, though only write-off items use it.
		/// additionalData is required for credit, Braratro card 51, voucher and write-off, and must
		/// be the matching subclass or the cast throws InvalidCastException.
		/// </summary>
		public static CashServer.Services.Data.IPaymentItem CreatePaymentItem(
			this IPaymentType paymentType,
			Guid id,
			IPaymentItemAdditionalData additionalData,
			Guid? guestId,
			CashServer.Services.Data.IAuthData authData,
			CashServer.Services.Data.CurrencyInfo currencyInfo = null)
		{
			if (authData == null)
				throw new ArgumentNullException(nameof(authData));

			// Cash is tested before the configurable wrapper and every other kind, so a type that
			// implements cash and another interface is built as a cash item.
			var cashPaymentType = paymentType as CashServer.Services.Data.ICashPaymentType;
			if (cashPaymentType != null)
				return ServiceFactory.Instance.DataFactory.CreateCashPaymentItem(id, cashPaymentType, guestId, currencyInfo);

			var configurablePaymentType = paymentType as CashServer.Services.Data.IConfigurablePaymentType;
			if (configurablePaymentType != null)
			{
				// Recurses on the base payment type with the same arguments, so a chain of
				// configurable types is unwrapped until a concrete kind matches. SetRealType is
				// then called with the configurable type on the resulting item.
				var paymentItem = configurablePaymentType.BasePaymentType.CreatePaymentItem(id, additionalData, guestId, authData, currencyInfo);
				paymentItem.SetRealType(configurablePaymentType);
				return paymentItem;
			}

			var creditPaymentType = paymentType as CashServer.Services.Data.ICreditPaymentType;
			if (creditPaymentType != null)
			{
				if (additionalData == null)
					throw new ArgumentNullException(nameof(additionalData));

				// Only CounteragentUserId is read from the credit data; guestId is passed through
				// unchanged.
				return ServiceFactory.Instance.DataFactory.CreateCreditPaymentItem(id, creditPaymentType, guestId, ((CreditPaymentItemAdditionalData)additionalData).CounteragentUserId);
			}

			var externalPaymentType = paymentType as CashServer.Services.Data.IExternalPaymentType;
			// Unlike credit, additionalData may be null here: the null-conditional then passes
			// null CustomData to the factory.
			if (externalPaymentType != null)
				return ServiceFactory.Instance.DataFactory.CreateExternalPaymentItem(id, externalPaymentType, guestId, ((ExternalPaymentItemAdditionalData)additionalData)?.CustomData);

			var braratroCard51PaymentType = paymentType as CashServer.Services.Data.IBraratroCard51PaymentType;
			if (braratroCard51PaymentType != null)
			{
				if (additionalData == null)
					throw new ArgumentNullException(nameof(additionalData));

				var braratroCard51PaymentItemAdditionalData = (Data.Payments.BraratroCard51PaymentItemAdditionalData)additionalData;
				// The two trailing false flags are passed as they stand for every item; the scope
				// must exist in BraratroCardSearchScopeMapping.
				var authorizationData = new AuthorizationData(braratroCard51PaymentItemAdditionalData.Credential, BraratroCardSearchScopeMapping[braratroCard51PaymentItemAdditionalData.SearchScope], false, false);
				// guestId and currencyInfo are not passed for this kind; the item is built from
				// the id, the type and the authorization data only.
				return ServiceFactory.Instance.DataFactory.CreateBraratroCard51PaymentItem(id, braratroCard51PaymentType, authorizationData);
			}

			var voucherPaymentType = paymentType as CashServer.Services.Data.IVoucherPaymentType;
			if (voucherPaymentType != null)
			{
				if (additionalData == null)
					throw new ArgumentNullException(nameof(additionalData));

				return ServiceFactory.Instance.DataFactory.CreateVoucherPaymentItem(id, voucherPaymentType, guestId, ((VoucherPaymentItemAdditionalData)additionalData).Count);
			}

			var nonCashPaymentType = paymentType as CashServer.Services.Data.INonCashPaymentType;
			if (nonCashPaymentType != null)
			{
				// When a payment system is present, additionalData must be Plazius data, Weldelix
				// data or null, or ConvertFromApi throws NotImplementedException.
				if (nonCashPaymentType.PaymentSystem != null) // external payment system
					return ServiceFactory.Instance.DataFactory.CreateExternalNonCashPaymentItem(id, nonCashPaymentType, ConvertFromApi(additionalData));
				
				// Without a payment system this becomes a card item. A null additionalData gives a
				// null card number and null custom data, and the cast runs separately for each
				// property.
				return ServiceFactory.Instance.DataFactory.CreateCardPaymentItem(id, nonCashPaymentType, guestId, ((CardPaymentItemAdditionalData)additionalData)?.CardNumber, ((CardPaymentItemAdditionalData)additionalData)?.CustomData);
			}

			var writeoffPaymentType = paymentType as CashServer.Services.Data.IWriteoffPaymentType;
			if (writeoffPaymentType != null)
			{
				// The cast runs before the null test. Null casts to null and then throws
				// ArgumentNullException, while a different subclass throws InvalidCastException at
				// the cast itself.
				var writeoffPaymentItemAdditionalData = (WriteoffPaymentItemAdditionalData) additionalData;
				if (writeoffPaymentItemAdditionalData == null)
					throw new ArgumentNullException(nameof(additionalData));

				// A null Ratio is passed on as it is. Otherwise only a magnitude of exactly 1 is
				// accepted: -1 gives Math.Abs of 1 and passes, while 2 or 0 throws
				// ArgumentException.
				if (writeoffPaymentItemAdditionalData.Ratio != null)
				{
					if (Math.Abs(writeoffPaymentItemAdditionalData.Ratio.Value) != 1)
						throw new ArgumentException("writeoffPaymentItemAdditionalData.Ratio must be 1 or -1.");
				}
				// Runs after the argument checks and before the user lookup, and checks the user
				// in authData for CAN_CLOSE_ON_THE_HOUSE.
				EditSessionWriter.CheckPermission(authData.User, "create writeoff payment item", Permission.CAN_CLOSE_ON_THE_HOUSE);

				IUser authorizationUser = null;
				// The optional authorization user is resolved by id from the server entities. An
				// unknown id throws EntityNotFoundException rather than passing null to the
				// factory.
				if (writeoffPaymentItemAdditionalData.AuthorizationUser != null)
				{
					authorizationUser = ServiceFactory.Instance.ServerEntities.TryGet<IUser>(writeoffPaymentItemAdditionalData.AuthorizationUser.Id);
					if(authorizationUser == null)
						throw new EntityNotFoundException(writeoffPaymentItemAdditionalData.AuthorizationUser.Id, typeof(IUser));
				}
				return ServiceFactory.Instance.DataFactory.CreateWriteoffPaymentItem(id, writeoffPaymentType, authData, writeoffPaymentItemAdditionalData.Reason, writeoffPaymentItemAdditionalData.Ratio, authorizationUser);
			}

			// Reached when paymentType matches none of the interfaces above. A null paymentType
			// also ends up here, and its GetType call throws NullReferenceException.
			throw new NotImplementedException($"Creating payment items of type {paymentType.GetType()} is not implemented.");
		}

		/// <summary>
		/// Only Plazius and Weldelix data are convertible; any other subclass throws, and null
		/// passes through as null.
		/// </summary>
		private static CS::Brarovo.CashServer.Services.Data.Payment.IExternalPaymentItemAdditionalData ConvertFromApi(IPaymentItemAdditionalData additionalData)
		{
			if (additionalData == null)
				return null;
			if (additionalData is PlaziusPaymentItemAdditionalData plaziusPaymentItemAdditionalData)
			{
				var braratroNetPaymentItemAdditionalData = new CS::Brarovo.CashServer.Services.Data.Payment.BraratroNetPaymentItemAdditionalData
				{
					// CardExternalIdType is translated through BraratroNetExternalIdTypeMapping.
					// DiscountSums is copied only when DiscountSum is null, so a set DiscountSum
					// wins and the per-key sums are dropped. Each copied pair becomes a
					// DiscountSumAndAmount.
					CardExternalId = plaziusPaymentItemAdditionalData.CardExternalId,
					CardExternalIdType = BraratroNetExternalIdTypeMapping[plaziusPaymentItemAdditionalData.CardExternalIdType],
					CardNumberOrBarcode = plaziusPaymentItemAdditionalData.CardNumberOrBarcode,
					DiscountSum = plaziusPaymentItemAdditionalData.DiscountSum,
					DiscountSums = plaziusPaymentItemAdditionalData.DiscountSum != null ? null :
						plaziusPaymentItemAdditionalData.DiscountSums?.ToDictionary(x => x.Key, x => new CS::Brarovo.CashServer.Services.Data.Discounts.DiscountSumAndAmount(x.Value.DiscountSum, x.Value.DiscountAmount))
				};
				return braratroNetPaymentItemAdditionalData;
			}
			if (additionalData is WeldelixPaymentItemAdditionalData weldelixPaymentItemAdditionalData)
				return new CS::Brarovo.CashServer.Services.Data.Payment.WeldelixPaymentItemAdditionalData
				{
					// Only the card number is carried across, moving from WeldelixCardNumber to
					// CardNumber.
					CardNumber = weldelixPaymentItemAdditionalData.WeldelixCardNumber
				};

			throw new NotImplementedException($"Converting additional data of type {additionalData.GetType()} is not implemented.");
		}

		/// <summary>
		/// Maps the four API card external id types to the cash-server types; ConvertFromApi reads
		/// it by key and ConvertToApi searches it by value.
		/// </summary>
		private static readonly Dictionary<BraratroNetCardExternalIdType, BraratroNetExternalIdType> BraratroNetExternalIdTypeMapping =
			new Dictionary<BraratroNetCardExternalIdType, BraratroNetExternalIdType>
			{
				{ BraratroNetCardExternalIdType.Unknown, BraratroNetExternalIdType.Unknown },
				{ BraratroNetCardExternalIdType.Get, BraratroNetExternalIdType.Get },
				{ BraratroNetCardExternalIdType.CardNumber, BraratroNetExternalIdType.CardNumber },
				{ BraratroNetCardExternalIdType.Barcode, BraratroNetExternalIdType.Barcode }
			};

		/// <summary>
		/// Reverses ConvertFromApi: null stays null, BraratroNet data becomes Plazius data, and
		/// Weldelix data keeps only its card number. Any other type throws NotImplementedException.
		/// </summary>
		private static IPaymentItemAdditionalData ConvertToApi(CS::Brarovo.CashServer.Services.Data.Payment.IExternalPaymentItemAdditionalData additionalData)
		{
			if (additionalData == null)
				return null;
			if (additionalData is CS::Brarovo.CashServer.Services.Data.Payment.BraratroNetPaymentItemAdditionalData braratroNetPaymentItemAdditionalData)
			{
				// Unlike the forward direction, DiscountSum and DiscountSums are both copied, with
				// each sum pair becoming a tuple of sum and amount. The id type is found by a
				// linear First over the table values, which throws InvalidOperationException if no
				// entry matches.
				var plaziusPaymentItemAdditionalData = new PlaziusPaymentItemAdditionalData
				{
					CardExternalId = braratroNetPaymentItemAdditionalData.CardExternalId,
					DiscountSum = braratroNetPaymentItemAdditionalData.DiscountSum,
					DiscountSums = braratroNetPaymentItemAdditionalData.DiscountSums?.ToDictionary(x => x.Key, x => (x.Value.DiscountSum, x.Value.DiscountAmount)),
					CardNumberOrBarcode = braratroNetPaymentItemAdditionalData.CardNumberOrBarcode,
					CardExternalIdType = BraratroNetExternalIdTypeMapping.First(p => p.Value == braratroNetPaymentItemAdditionalData.CardExternalIdType).Key
				};
				return plaziusPaymentItemAdditionalData;
			}
			if (additionalData is CS::Brarovo.CashServer.Services.Data.Payment.WeldelixPaymentItemAdditionalData weldelixPaymentItemAdditionalData)
				return new WeldelixPaymentItemAdditionalData
				{
					WeldelixCardNumber = weldelixPaymentItemAdditionalData.CardNumber
				};

			throw new NotImplementedException($"Converting additional data of type {additionalData.GetType()} is not implemented.");
		}
	}
}
