/*
 * Translates between cash-server payment objects and the extension API's payment model.
 * GetPaymentTypeKind sorts a payment type into an API kind. CreatePaymentItem builds a new item
 * through ServiceFactory.Instance.DataFactory from API additional data. GetAdditionalData reads
 * that data back out of an existing item. The two private converters handle external non-cash data
 * in both directions. Both directions share the static lookup tables: the forward path indexes
 * them by key, and the reverse path searches their values. Configurable payment types are handled
 * by recursing into their base payment type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using Brarovo.CashServer.Services.Data.Payment;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Exceptions;
using IxteMex.Api.V8Preview6.Editors;
using IPaymentItem = Brarovo.CashServer.Services.Data.IPaymentItem;
using IPaymentType = Brarovo.CashServer.Services.Data.IPaymentType;
using WeldelixPaymentItemAdditionalData = IxteMex.Api.Data.Payments.WeldelixPaymentItemAdditionalData;
using CashServerWeldelixPaymentItemAdditionalData = Brarovo.CashServer.Services.Data.Payment.WeldelixPaymentItemAdditionalData;

namespace IxteMex.Api.V8Preview6.Extensions
{
	internal static class PaymentTypeExtensions
	{
		/// <summary>
		/// Keys are the scope values carried in API additional data, and values are what
		/// AuthorizationData receives. The indexer throws KeyNotFoundException for an unlisted key.
		/// The reverse search with First throws InvalidOperationException when no entry has the
		/// value.
		/// </summary>
		private static readonly Dictionary<BraratroCard51SearchScope, SearchScope> BraratroCardSearchScopeMapping = new Dictionary<BraratroCard51SearchScope, SearchScope>
		{
			{ BraratroCard51SearchScope.Track, SearchScope.Track },
			{ BraratroCard51SearchScope.CardNumber, SearchScope.CardNumber },
			{ BraratroCard51SearchScope.Phone, SearchScope.Phone },
			{ BraratroCard51SearchScope.Email, SearchScope.Email },
			{ BraratroCard51SearchScope.QrCode, SearchScope.QrCode }
		};

		/// <summary>
		/// Keys are the API external id types, and values are the cash-server ones. The table has
		/// no entries for scopes such as Email or QrCode, so the same missing-key and missing-value
		/// exceptions apply as for the search scope table.
		/// </summary>
		private static readonly Dictionary<BraratroNetCardExternalIdType, BraratroNetExternalIdType> BraratroNetExternalIdTypeMapping = new Dictionary<BraratroNetCardExternalIdType, BraratroNetExternalIdType>
		{
			{ BraratroNetCardExternalIdType.Track, BraratroNetExternalIdType.Track },
			{ BraratroNetCardExternalIdType.CardNumber, BraratroNetExternalIdType.CardNumber },
			{ BraratroNetCardExternalIdType.Phone, BraratroNetExternalIdType.Phone },
			{ BraratroNetCardExternalIdType.Barcode, BraratroNetExternalIdType.Barcode }
		};

		#region GetPaymentTypeKind

		/// <summary>
		/// Tests run in a fixed order and the first match wins, so a type that fits an earlier test
		/// never reaches a later one. For example, the Braratro card type returns Undefined before
		/// the general non-cash test could classify it as a card.
		/// </summary>
		public static PaymentTypeKind GetPaymentTypeKind(this IPaymentType paymentType)
		{
			if (paymentType == null)
			{
				throw new ArgumentNullException(nameof(paymentType));
			}

			// Only the base type is classified from here on. The null check above covers the
			// argument, not its BaseType.
			paymentType = paymentType.BaseType;

			if (paymentType.IsCash())
			{
				return PaymentTypeKind.Cash;
			}

			if (paymentType is ICreditPaymentType)
			{
				return PaymentTypeKind.Credit;
			}

			if (paymentType is IWriteoffPaymentType)
			{
				return PaymentTypeKind.Writeoff;
			}

			if (paymentType is IVoucherPaymentType)
			{
				return PaymentTypeKind.Voucher;
			}

			if (paymentType is IExternalPaymentType)
			{
				return PaymentTypeKind.External;
			}

			if (paymentType is IBraratroCard51PaymentType)
			{
				return PaymentTypeKind.Undefined;
			}

			if (paymentType is INonCashPaymentType nonCashPaymentType)
			{
				var paymentSystem = nonCashPaymentType.PaymentSystem;

				// Without a payment system, only a card type is classified, and it becomes Card.
				// With a system, the system's name picks the kind: a name equal to
				// PaymentSystemNames.Sbrf gives SberbankCard. An unknown name, or a non-card type
				// without a system, falls through to Undefined.
				if (paymentType.IsCard() && paymentSystem == null)
				{
					return PaymentTypeKind.Card;
				}

				if (paymentSystem != null)
				{
					if (paymentSystem.Name == PaymentSystemNames.SmartSale)
					{
						return PaymentTypeKind.SmartSaleCard;
					}
					if (paymentSystem.Name == PaymentSystemNames.Sbrf)
					{
						return PaymentTypeKind.SberbankCard;
					}
					if (paymentSystem.Name == PaymentSystemNames.Trpos)
					{
						return PaymentTypeKind.AlfaCard;
					}
				}
			}

			return PaymentTypeKind.Undefined;
		}

		#endregion

		#region CreatePaymentItem

		/// <summary>
		/// Dispatches on the runtime type of paymentType, and the first matching case wins.
		/// additionalData must be the class that pairs with that type, because the explicit casts
		/// throw InvalidCastException on a mismatch. authData is required in every case, although
		/// only the writeoff branch uses it directly.
		/// </summary>
		public static IPaymentItem CreatePaymentItem(this IPaymentType paymentType, Guid id, IPaymentItemAdditionalData additionalData, Guid? guestId, IAuthData authData)
		{
			if (authData == null)
			{
				throw new ArgumentNullException(nameof(authData));
			}

			switch (paymentType)
			{
				case ICashPaymentType cashPaymentType:
					return ServiceFactory.Instance.DataFactory.CreateCashPaymentItem(id, cashPaymentType, guestId);

				case IConfigurablePaymentType configurablePaymentType:
					// The item is created from the base type first, and only then is SetRealType
					// given the configurable type, so the returned item refers to the configurable
					// type rather than its base.
					var paymentItem = configurablePaymentType.BasePaymentType.CreatePaymentItem(id, additionalData, guestId, authData);
					paymentItem.SetRealType(configurablePaymentType);
					return paymentItem;

				case ICreditPaymentType creditPaymentType:
					// Credit, Braratro card, voucher and writeoff items need additional data.
					// External and card items accept null and then pass null on through the ?.
					// operator.
					if (additionalData == null)
					{
						throw new ArgumentNullException(nameof(additionalData));
					}
					var creditAdditionalData = (CreditPaymentItemAdditionalData) additionalData;
					return ServiceFactory.Instance.DataFactory.CreateCreditPaymentItem(id, creditPaymentType, guestId, creditAdditionalData.CounteragentUserId);

				case IExternalPaymentType externalPaymentType:
					var externalAdditionalData = (ExternalPaymentItemAdditionalData) additionalData;
					return ServiceFactory.Instance.DataFactory.CreateExternalPaymentItem(id, externalPaymentType, guestId, externalAdditionalData?.CustomData);

				case IBraratroCard51PaymentType braratroCard51PaymentType:
					if (additionalData == null)
					{
						throw new ArgumentNullException(nameof(additionalData));
					}
					var braratroCardAdditionalData = (BraratroCard51PaymentItemAdditionalData) additionalData;
					// The two false flags are passed through unchanged; the scope must be one
					// listed in BraratroCardSearchScopeMapping.
					var authorizationData = new AuthorizationData(braratroCardAdditionalData.Credential, BraratroCardSearchScopeMapping[braratroCardAdditionalData.SearchScope], false, false);
					return ServiceFactory.Instance.DataFactory.CreateBraratroCard51PaymentItem(id, braratroCard51PaymentType, authorizationData);

				case IVoucherPaymentType voucherPaymentType:
					if (additionalData == null)
					{
						throw new ArgumentNullException(nameof(additionalData));
					}
					var voucherAdditionalData = (VoucherPaymentItemAdditionalData) additionalData;
					return ServiceFactory.Instance.DataFactory.CreateVoucherPaymentItem(id, voucherPaymentType, guestId, voucherAdditionalData.Count);

				case INonCashPaymentType nonCashPaymentType:
					// When a payment system is set, the API data is converted by ConvertFromApi,
					// and guestId is not passed along. Otherwise the card number comes from
					// CardPaymentItemAdditionalData, or null when no data was given.
					if (nonCashPaymentType.PaymentSystem != null)
					{
						return ServiceFactory.Instance.DataFactory.CreateExternalNonCashPaymentItem(id, nonCashPaymentType, ConvertFromApi(additionalData));
					}

					var cardAdditionalData = (CardPaymentItemAdditionalData) additionalData;
					return ServiceFactory.Instance.DataFactory.CreateCardPaymentItem(id, nonCashPaymentType, guestId, cardAdditionalData?.CardNumber);

				case IWriteoffPaymentType writeoffPaymentType:
					var writeoffAdditionalData = (WriteoffPaymentItemAdditionalData) additionalData;

					if (writeoffAdditionalData == null)
					{
						throw new ArgumentNullException(nameof(additionalData));
					}
					// Ratio is optional. When present, its absolute value must be exactly 1: 1 and
					// -1 pass, while 0 or 2 throw.
					if (writeoffAdditionalData.Ratio.HasValue)
					{
						if (Math.Abs(writeoffAdditionalData.Ratio.Value) != 1)
						{
							throw new ArgumentException("writeoffPaymentItemAdditionalData.Ratio must be 1 or -1.");
						}
					}

					// The permission is checked on the calling user only after the data has been
					// validated, and before any authorization user is looked up.
					EditSessionWriter.CheckPermission(authData.User, "create writeoff payment item", Permission.CAN_CLOSE_ON_THE_HOUSE);

					IUser authorizationUser = null;

					// An optional authorization user is resolved by id from the server entities.
					// An unknown id throws EntityNotFoundException instead of quietly continuing
					// with null.
					if (writeoffAdditionalData.AuthorizationUser != null)
					{
						authorizationUser = ServiceFactory.Instance.ServerEntities.TryGet<IUser>(writeoffAdditionalData.AuthorizationUser.Id);
						if (authorizationUser == null)
						{
							throw new EntityNotFoundException(writeoffAdditionalData.AuthorizationUser.Id, typeof(IUser));
						}
					}

					return ServiceFactory.Instance.DataFactory.CreateWriteoffPaymentItem(id, writeoffPaymentType, authData, writeoffAdditionalData.Reason, writeoffAdditionalData.Ratio, authorizationUser);
			}

			// Reached only when paymentType matched none of the cases above.
			throw new NotImplementedException(string.Format("Creating payment items of type {0} is not implemented.", paymentType.GetType()));
		}

		#endregion

		#region GetAdditionalData

		/// <summary>
		/// Reverses CreatePaymentItem by building API additional data from an existing item.
		/// paymentItem must be the item interface that pairs with the type, or the casts throw.
		/// Cash items and unmatched types yield null rather than an exception.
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
					// An item without authorization data yields null. Otherwise the scope is
					// mapped back by searching the table's values.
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

						// A missing card number becomes an empty string, so the returned data
						// never carries a null CardNumber, even though CreatePaymentItem accepts
						// one.
						return new CardPaymentItemAdditionalData { CardNumber = cardPaymentItem.CardNumber ?? string.Empty };
					}
					// If no external payment type is found, the ?. chain yields null and
					// ConvertToApi passes that null straight through.
					return ConvertToApi(nonCashPaymentType.TryGetExternalPaymentType()?.GetAdditionalData(paymentItem));

				case IWriteoffPaymentType writeoffPaymentType:
					var writeoffPaymentItem = (IWriteoffPaymentItem) paymentItem;
					return new WriteoffPaymentItemAdditionalData { Reason = writeoffPaymentItem.Reason, Ratio = writeoffPaymentItem.Ratio };
			}

			return null;
		}

		/// <summary>
		/// Null input gives null. Plazius and Weldelix API data are mapped to their cash-server
		/// classes, and any other class throws NotImplementedException.
		/// </summary>
		private static IExternalPaymentItemAdditionalData ConvertFromApi(IPaymentItemAdditionalData additionalData)
		{
			if (additionalData != null)
			{
				switch (additionalData)
				{
					case PlaziusPaymentItemAdditionalData plaziusAdditionalData:
						// Per-entry sums are copied only when no single DiscountSum is set. For
						// example, DiscountSum = 5 leaves DiscountSums null even if the API data
						// had entries. Each tuple's Item1 and Item2 become the sum and the amount
						// of a DiscountSumAndAmount.
						return new BraratroNetPaymentItemAdditionalData
						{
							CardExternalId = plaziusAdditionalData.CardExternalId,
							DiscountSum = plaziusAdditionalData.DiscountSum,
							DiscountSums = plaziusAdditionalData.DiscountSum == null
								? plaziusAdditionalData.DiscountSums?.ToDictionary(x => x.Key, x => new DiscountSumAndAmount(x.Value.Item1, x.Value.Item2))
								: null,
							CardNumberOrBarcode = plaziusAdditionalData.CardNumberOrBarcode,
							CardExternalIdType = BraratroNetExternalIdTypeMapping[plaziusAdditionalData.CardExternalIdType]
						};

					case WeldelixPaymentItemAdditionalData weldelixAdditionalData:
						return new CashServerWeldelixPaymentItemAdditionalData
						{
							CardNumber = weldelixAdditionalData.WeldelixCardNumber
						};
				}

				throw new NotImplementedException(string.Format("Converting additional data of type {0} is not implemented.", additionalData.GetType()));
			}

			return null;
		}

		/// <summary>
		/// Mirrors ConvertFromApi. DiscountSums is copied here whatever DiscountSum holds, each
		/// entry becoming a (sum, amount) tuple, and the id type is found by a value search that
		/// throws if nothing matches.
		/// </summary>
		private static IPaymentItemAdditionalData ConvertToApi(IExternalPaymentItemAdditionalData additionalData)
		{
			if (additionalData != null)
			{
				switch (additionalData)
				{
					case BraratroNetPaymentItemAdditionalData braratroNetPaymentItemAdditionalData:
						return new PlaziusPaymentItemAdditionalData
						{
							CardExternalId = braratroNetPaymentItemAdditionalData.CardExternalId,
							DiscountSum = braratroNetPaymentItemAdditionalData.DiscountSum,
							DiscountSums = braratroNetPaymentItemAdditionalData.DiscountSums?.ToDictionary(x => x.Key, x => (x.Value.DiscountSum, x.Value.DiscountAmount)),
							CardNumberOrBarcode = braratroNetPaymentItemAdditionalData.CardNumberOrBarcode,
							CardExternalIdType = BraratroNetExternalIdTypeMapping.First(p => p.Value == braratroNetPaymentItemAdditionalData.CardExternalIdType).Key
						};

					case CashServerWeldelixPaymentItemAdditionalData weldelixPaymentItemAdditionalData:
						return new WeldelixPaymentItemAdditionalData
						{
							WeldelixCardNumber = weldelixPaymentItemAdditionalData.CardNumber
						};
				}

				throw new NotImplementedException(string.Format("Converting additional data of type {0} is not implemented.", additionalData.GetType()));
			}

			return null;
		}

		#endregion
	}
}
