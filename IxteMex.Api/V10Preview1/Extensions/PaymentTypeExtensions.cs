/*
 * Translates payment data between the server's payment model and the API's payment model.
 * GetPaymentTypeKind sorts a payment type into an API kind. CreatePaymentItem builds a server
 * payment item from API additional data and picks a DataFactory method by the type's interface.
 * GetAdditionalData does the reverse: it reads the same fields back off an existing item. The two
 * private converters and the search scope table serve both directions. Both directions test types
 * in a fixed order, and the first match wins, because one type may implement several of these
 * interfaces.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using Brarovo.CashServer.Services.Data.Operations;
using Brarovo.CashServer.Services.Data.Payment;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.V10Preview1.Editors;
using IPaymentItemAdditionalData = IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.IPaymentItemAdditionalData;
using PaymentTypeKind = IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.PaymentTypeKind;
using CurrencyInfo = Brarovo.CashServer.Services.Data.CurrencyInfo;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    internal static class PaymentTypeExtensions
    {
        public static PaymentTypeKind GetPaymentTypeKind(this IPaymentType paymentType)
        {
            if (paymentType == null)
            {
                throw new ArgumentNullException(nameof(paymentType));
            }

            // Classification runs on the base type, so a configurable type reports the kind of the
            // type it wraps rather than its own.
            paymentType = paymentType.BaseType;

            if (paymentType.IsCash())
            {
                return PaymentTypeKind.Cash;
            }

            if (paymentType is ICreditPaymentType)
            {
                return PaymentTypeKind.InternalAccount;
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
                return PaymentTypeKind.ExternalPaymentItem;
            }

            // This test comes before the non-cash tests, so this card type answers Unknown and
            // never receives the PayCard kind or a payment system kind from the branch below.
            if (paymentType is IBraratroCard51PaymentType)
            {
                return PaymentTypeKind.Unknown;
            }

            var nonCashPaymentType = paymentType as INonCashPaymentType;
            if (nonCashPaymentType != null)
            {
                var paymentSystem = nonCashPaymentType.PaymentSystem;
                // Only a card type with no payment system is PayCard. For example, a non-cash type
                // that is not a card and has a null payment system skips both branches and ends as
                // Unknown.
                if (paymentType.IsCard() && paymentSystem == null)
                {
                    return PaymentTypeKind.PayCard;
                }

                if (paymentSystem != null)
                {
                    // Payment systems are matched by Name against three known names. A payment
                    // system with any other name falls through to Unknown.
                    if (paymentSystem.Name == PaymentSystemNames.SMART_SALE.Name)
                    {
                        return PaymentTypeKind.SmartSale;
                    }

                    if (paymentSystem.Name == PaymentSystemNames.SBRF.Name)
                    {
                        return PaymentTypeKind.Sberbank;
                    }

                    if (paymentSystem.Name == PaymentSystemNames.TRPOS.Name)
                    {
                        return PaymentTypeKind.TrPos;
                    }
                }
            }

            return PaymentTypeKind.Unknown;
        }

        /// <summary>
        /// authData is checked for every type, although only the writeoff branch reads it. Where a
        /// branch reads additionalData, it casts it to the API class for that type, so data of a
        /// different class throws InvalidCastException rather than being ignored.
        /// </summary>
        public static IPaymentItem CreatePaymentItem(this IPaymentType paymentType, Guid id, IPaymentItemAdditionalData additionalData,
            Guid? guestId, IAuthData authData, CurrencyInfo currencyInfo = null)
        {
            if (authData == null)
            {
                throw new ArgumentNullException(nameof(authData));
            }

            var cashPaymentType = paymentType as ICashPaymentType;
            if (cashPaymentType != null)
            {
                // Cash ignores additionalData. Only cash items receive currencyInfo, reached
                // either directly or through the configurable branch's recursion.
                return ServiceFactory.Instance.DataFactory.CreateCashPaymentItem(id, cashPaymentType, guestId, currencyInfo);
            }

            var proxyPaymentType = paymentType as IConfigurablePaymentType;
            if (proxyPaymentType != null)
            {
                // The item is built from the wrapped base type, and SetRealType then records the
                // configurable type on it. A chain of configurable types unwinds one level per
                // call.
                var result = CreatePaymentItem(proxyPaymentType.BasePaymentType, id, additionalData, guestId, authData, currencyInfo);
                result.SetRealType(proxyPaymentType);
                return result;
            }

            var creditPaymentType = paymentType as ICreditPaymentType;
            if (creditPaymentType != null)
            {
                // Credit items need the counteragent user id, so null data is rejected here
                // instead of failing inside the cast.
                if (additionalData == null)
                {
                    throw new ArgumentNullException(nameof(additionalData));
                }
                var creditPaymentItemAdditionalData = (IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.CreditPaymentItemAdditionalData)additionalData;
                return ServiceFactory.Instance.DataFactory.CreateCreditPaymentItem(id, creditPaymentType, guestId, creditPaymentItemAdditionalData.CounteragentUserId);
            }

            var externalPaymentType = paymentType as IExternalPaymentType;
            if (externalPaymentType != null)
            {
                // External data is optional. With null, the ?. operator passes null custom data.
                return ServiceFactory.Instance.DataFactory.CreateExternalPaymentItem(id, externalPaymentType, guestId,
                    ((IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.ExternalPaymentItemAdditionalData)additionalData)?.CustomData);
            }

            var braratroCard51PaymentType = paymentType as IBraratroCard51PaymentType;
            if (braratroCard51PaymentType != null)
            {
                if (additionalData == null)
                {
                    throw new ArgumentNullException(nameof(additionalData));
                }
                var braratroCard51PaymentItemAdditionalData = (IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.BraratroCard51PaymentItemAdditionalData)additionalData;
                // The search scope must be one of the five keys in BraratroCardSearchScopeMapping;
                // any other value throws KeyNotFoundException.
                var authorizationData = new AuthorizationData(
                    braratroCard51PaymentItemAdditionalData.Credential, BraratroCardSearchScopeMapping[braratroCard51PaymentItemAdditionalData.SearchScope], false, false);
                return ServiceFactory.Instance.DataFactory.CreateBraratroCard51PaymentItem(id, braratroCard51PaymentType, authorizationData);
            }

            var voucherPaymentType = paymentType as IVoucherPaymentType;
            if (voucherPaymentType != null)
            {
                if (additionalData == null)
                {
                    throw new ArgumentNullException(nameof(additionalData));
                }
                var voucherPaymentItemAdditionalData = (IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.VoucherPaymentItemAdditionalData)additionalData;
                // The voucher count is taken unchanged from the API data.
                return ServiceFactory.Instance.DataFactory.CreateVoucherPaymentItem(id, voucherPaymentType, guestId, voucherPaymentItemAdditionalData.Count);
            }

            // Non-cash is tested after credit, external, Braratro card and voucher so those more
            // specific kinds are not swallowed here.
            var nonCashPaymentType = paymentType as INonCashPaymentType;
            if (nonCashPaymentType != null)
            {
                // With a payment system set, the additional data must convert through
                // ConvertFromApi; only Weldelix data or null is accepted.
                if (nonCashPaymentType.PaymentSystem != null)
                {
                    return ServiceFactory.Instance.DataFactory.CreateExternalNonCashPaymentItem(
                        id, nonCashPaymentType, ConvertFromApi(additionalData));
                }

                // With no payment system, the item is a manual card item. Null data yields null
                // card number, custom data and card type through ?., while data of another class
                // throws InvalidCastException.
                return ServiceFactory.Instance.DataFactory.CreateCardPaymentItem(id, nonCashPaymentType, guestId,
                    ((IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.CardPaymentItemAdditionalData)additionalData)?.CardNumber,
                    ((IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.CardPaymentItemAdditionalData)additionalData)?.CustomData,
                    ((IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.CardPaymentItemAdditionalData)additionalData)?.CardType);
            }

            var writeoffPaymentType = paymentType as IWriteoffPaymentType;
            if (writeoffPaymentType != null)
            {
                // A direct cast of null yields null, so the null check below still catches missing
                // data after the cast.
                var apiAdditionalData = (IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.WriteoffPaymentItemAdditionalData)additionalData;
                if (apiAdditionalData == null)
                {
                    throw new ArgumentNullException(nameof(additionalData));
                }

                // Ratio may be omitted. If it is given, its absolute value must be exactly 1: -1
                // gives Abs 1 and passes, while 0.5 or 2 throws.
                if (apiAdditionalData.Ratio != null && Math.Abs(apiAdditionalData.Ratio.Value) != 1)
                {
                    throw new ArgumentException("writeoffPaymentItemAdditionalData.Ratio must be 1 or -1.");
                }

                // The permission check runs only after the data has passed validation, and before
                // the on-behalf-of user is looked up.
                EditSessionWriter.CheckPermission(authData.User, "create writeoff payment item", Permission.CAN_CLOSE_ON_THE_HOUSE);

                IUser onBehalfOf = null;
                // The authorizing user is optional. When it is given, its Id must resolve to a
                // server user, otherwise EntityNotFoundException is thrown.
                if (apiAdditionalData.AuthorizationUser != null)
                {
                    onBehalfOf = ServiceFactory.Instance.ServerEntities.TryGet<IUser>(apiAdditionalData.AuthorizationUser.Id);
                    if (onBehalfOf == null)
                    {
                        throw new EntityNotFoundException(apiAdditionalData.AuthorizationUser.Id, typeof(IUser));
                    }
                }

                return ServiceFactory.Instance.DataFactory.CreateWriteoffPaymentItem(id, writeoffPaymentType, authData, apiAdditionalData.Reason,
                    apiAdditionalData.Ratio, onBehalfOf);
            }

            // Reached by any type that matched none of the interfaces above.
            throw new NotImplementedException($"Creating payment items of type {paymentType.GetType()} is not implemented.");
        }

        /// <summary>
        /// Reverse of CreatePaymentItem (the projector's payment items carry it): cash and unknown
        /// types yield null; the item is cast to the interface matching the type, so a mismatched
        /// pair throws.
        /// </summary>
        public static IPaymentItemAdditionalData GetAdditionalData(this IPaymentType paymentType, IPaymentItem paymentItem)
        {
            if (paymentType == null)
                throw new ArgumentNullException(nameof(paymentType));
            if (paymentItem == null)
                throw new ArgumentNullException(nameof(paymentItem));

            // The case order mirrors CreatePaymentItem, so the item is read back through the same
            // interface that created it.
            switch (paymentType)
            {
                case ICashPaymentType _:
                    return null;
                case IConfigurablePaymentType configurablePaymentType:
                    return configurablePaymentType.BasePaymentType.GetAdditionalData(paymentItem);
                case ICreditPaymentType _:
                    // The counteragent id is read from the item interface directly, with no cast.
                    return new IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.CreditPaymentItemAdditionalData { CounteragentUserId = paymentItem.CreditCounteragentId };
                case IExternalPaymentType _:
                    return new IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.ExternalPaymentItemAdditionalData { CustomData = ((IExternalPaymentItem)paymentItem).CustomData };
                case IBraratroCard51PaymentType _:
                    var braratroCard51PaymentItem = (IBraratroCard51PaymentItem)paymentItem;
                    // An item without authorization data gives no additional data at all, not an
                    // object with empty fields.
                    if (braratroCard51PaymentItem.AuthorizationData == null)
                        return null;
                    return new IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.BraratroCard51PaymentItemAdditionalData
                    {
                        // The search scope is found by searching the table's values. This works
                        // because every server scope maps back from exactly one key, and a scope
                        // missing from the table makes First throw InvalidOperationException.
                        Credential = braratroCard51PaymentItem.AuthorizationData.Credential,
                        SearchScope = BraratroCardSearchScopeMapping.First(p => p.Value == braratroCard51PaymentItem.AuthorizationData.SearchScope).Key
                    };
                case IVoucherPaymentType _:
                    return new IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.VoucherPaymentItemAdditionalData { Count = ((IVoucherPaymentItem)paymentItem).Count };
                case INonCashPaymentType nonCashPaymentType:
                    if (nonCashPaymentType.PaymentSystem == null)
                    {
                        var cardPaymentItem = (IManualCardPaymentItem)paymentItem;
                        return new IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.CardPaymentItemAdditionalData
                        {
                            // A null card number comes back as an empty string, so card data
                            // created with a null number does not return unchanged.
                            CardNumber = cardPaymentItem.CardNumber ?? string.Empty,
                            CustomData = cardPaymentItem.CustomData,
                            CardType = cardPaymentItem.CardType
                        };
                    }
                    // Items with a payment system ask the external payment type for their data. If
                    // there is no such type, ?. gives null and ConvertToApi returns null.
                    return ConvertToApi(nonCashPaymentType.TryGetExternalPaymentType()?.GetAdditionalData(paymentItem));
                case IWriteoffPaymentType _:
                    var writeoffPaymentItem = (IWriteoffPaymentItem)paymentItem;
                    return new IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.WriteoffPaymentItemAdditionalData { Reason = writeoffPaymentItem.Reason, Ratio = writeoffPaymentItem.Ratio };
            }

            // A type matching no case gets null, the same result as cash.
            return null;
        }

        /// <summary>
        /// Only Weldelix data has a server form; any other non-null type throws
        /// NotImplementedException.
        /// </summary>
        private static IExternalPaymentItemAdditionalData ConvertFromApi(IPaymentItemAdditionalData additionalData)
        {
            switch (additionalData)
            {
                case null:
                    return null;
                case IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.WeldelixPaymentItemAdditionalData weldelixPaymentItemAdditionalData:
                    // Only the card number is carried across; it is renamed between the two
                    // classes.
                    return new Brarovo.CashServer.Services.Data.Payment.WeldelixPaymentItemAdditionalData
                    {
                        CardNumber = weldelixPaymentItemAdditionalData.WeldelixCardNumber
                    };
                default:
                    throw new NotImplementedException($"Converting additional data of type {additionalData.GetType()} is not implemented.");
            }
        }

        /// <summary>
        /// Mirror of ConvertFromApi: null stays null, server Weldelix data becomes API Weldelix
        /// data, and any other class throws NotImplementedException.
        /// </summary>
        private static IPaymentItemAdditionalData ConvertToApi(IExternalPaymentItemAdditionalData additionalData)
        {
            switch (additionalData)
            {
                case null:
                    return null;
                case Brarovo.CashServer.Services.Data.Payment.WeldelixPaymentItemAdditionalData weldelixPaymentItemAdditionalData:
                    return new IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.WeldelixPaymentItemAdditionalData
                    {
                        WeldelixCardNumber = weldelixPaymentItemAdditionalData.CardNumber
                    };
                default:
                    throw new NotImplementedException($"Converting additional data of type {additionalData.GetType()} is not implemented.");
            }
        }

        /// <summary>
        /// The table is read forward by key when creating items and backward by value in
        /// GetAdditionalData. Its values must therefore stay distinct for the round trip to return
        /// the original scope.
        /// </summary>
        private static readonly Dictionary<IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.BraratroCard51SearchScope,
                Brarovo.CashServer.Services.Data.BraratroCard51.SearchScope>
            BraratroCardSearchScopeMapping = new Dictionary<IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.BraratroCard51SearchScope, Brarovo.CashServer.Services.Data.BraratroCard51.SearchScope>
            {
                { IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.BraratroCard51SearchScope.Personnel,
                    Brarovo.CashServer.Services.Data.BraratroCard51.SearchScope.Personnel },
                { IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.BraratroCard51SearchScope.Discount,
                    Brarovo.CashServer.Services.Data.BraratroCard51.SearchScope.Discount },
                { IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.BraratroCard51SearchScope.StoredValue,
                    Brarovo.CashServer.Services.Data.BraratroCard51.SearchScope.StoredValue },
                { IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.BraratroCard51SearchScope.Weldelix,
                    Brarovo.CashServer.Services.Data.BraratroCard51.SearchScope.Weldelix },
                { IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.BraratroCard51SearchScope.ExternalIntegration,
                    Brarovo.CashServer.Services.Data.BraratroCard51.SearchScope.ExternalIntegration }
            };
    }
}
