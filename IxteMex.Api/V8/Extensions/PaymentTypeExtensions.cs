/*
 * Translates payment types and payment item data between the cash server and the V8 plugin API.
 * GetPaymentTypeKind classifies a server payment type into an API kind. CreatePaymentItem turns a
 * payment type plus API additional data into a server payment item through
 * ServiceFactory.Instance.DataFactory, and GetAdditionalData goes the other way, rebuilding API
 * additional data from an existing item. In both directions, configurable types delegate to their
 * base type recursively. External non-cash data passes through ConvertFromApi and ConvertToApi,
 * and card search scopes go through BraratroCardSearchScopeMapping, read by key when creating
 * items and by value when reading them back.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Payment;
using Brarovo.CashServer.Services.Extensions;
using ApiData = IxteMexApiV8::IxteMex.Api.Data;

namespace IxteMex.Api.V8.Extensions
{
    using Data = Brarovo.CashServer.Services.Data;

    /// <summary>
    /// Расширения для типов оплаты
    /// </summary>
    internal static class PaymentTypeExtensions
    {
        #region Private static fields

        /// <summary>
        /// Словарь для преобразования типов braratroCard 5.1
        /// </summary>
        private static readonly IReadOnlyDictionary<IxteMexApiV8::IxteMex.Api.Data.Payments.BraratroCard51SearchScope, Data.BraratroCard51.SearchScope>
            BraratroCardSearchScopeMapping = new Dictionary<IxteMexApiV8::IxteMex.Api.Data.Payments.BraratroCard51SearchScope, Data.BraratroCard51.SearchScope>
            {
                { IxteMexApiV8::IxteMex.Api.Data.Payments.BraratroCard51SearchScope.DiscountCard, Data.BraratroCard51.SearchScope.DiscountCard },
                { IxteMexApiV8::IxteMex.Api.Data.Payments.BraratroCard51SearchScope.BonusCard, Data.BraratroCard51.SearchScope.BonusCard },
                { IxteMexApiV8::IxteMex.Api.Data.Payments.BraratroCard51SearchScope.PrepayCard, Data.BraratroCard51.SearchScope.PrepayCard },
                { IxteMexApiV8::IxteMex.Api.Data.Payments.BraratroCard51SearchScope.CorporateCard, Data.BraratroCard51.SearchScope.CorporateCard },
                { IxteMexApiV8::IxteMex.Api.Data.Payments.BraratroCard51SearchScope.Coupon, Data.BraratroCard51.SearchScope.Coupon },
            };

        #endregion

        /// <summary>
        /// Получить тип оплаты в терминах плагинов
        /// </summary>
        /// <param name="paymentType">Тип оплаты</param>
        /// <returns>Тип оплаты в терминах плагинов</returns>
        public static ApiData.Payments.PaymentTypeKind GetPaymentTypeKind(this Data.IPaymentType paymentType)
        {
            // Null is rejected up front, because the next step dereferences paymentType.
            if (paymentType == null)
            {
                throw new ArgumentNullException(nameof(paymentType));
            }

            // Every later check runs against BaseType instead of the object passed in, so the
            // reported kind is the kind of BaseType.
            paymentType = paymentType.BaseType;
            // Order of checks matters: cash is tested before any interface, and an braratroCard 5.1
            // type is returned as Unknown before the non-cash branch could classify it as a card.
            if (paymentType.IsCash())
            {
                // Cash is decided by the IsCash extension rather than by an interface test.
                return ApiData.Payments.PaymentTypeKind.Cash;
            }
            if (paymentType is Data.ICreditPaymentType)
            {
                return ApiData.Payments.PaymentTypeKind.Credit;
            }
            if (paymentType is Data.IWriteoffPaymentType)
            {
                return ApiData.Payments.PaymentTypeKind.Writeoff;
            }
            if (paymentType is Data.IVoucherPaymentType)
            {
                return ApiData.Payments.PaymentTypeKind.Voucher;
            }
            if (paymentType is Data.IExternalPaymentType) 
            {
                return ApiData.Payments.PaymentTypeKind.External;
            }
            if (paymentType is Data.IBraratroCard51PaymentType) 
            {
                return ApiData.Payments.PaymentTypeKind.Unknown;
            }
            // Reached only by non-cash types that none of the earlier interface checks caught.
            if (paymentType is Data.INonCashPaymentType nonCashPaymentType)
            {
                var paymentSystem = nonCashPaymentType.PaymentSystem;
                // A card type with no payment system is a plain card; a card type that has a
                // payment system falls through to the name checks.
                if (paymentType.IsCard() && paymentSystem == null)
                {
                    return ApiData.Payments.PaymentTypeKind.Card;
                }
                if (paymentSystem != null)
                {
                    // Payment systems are matched by exact, case-sensitive Name equality against
                    // the known constants; for example, a system whose Name equals
                    // PaymentSystemNames.SBRF.Name yields Card_Sberbank. Any other name, and a
                    // non-card type without a payment system, ends at Unknown below.
                    if (paymentSystem.Name == Brarovo.Data.PaymentSystemNames.SMART_SALE.Name)
                    {
                        return ApiData.Payments.PaymentTypeKind.Card_SmartSale;
                    }
                    if (paymentSystem.Name == Brarovo.Data.PaymentSystemNames.SBRF.Name)
                    {
                        return ApiData.Payments.PaymentTypeKind.Card_Sberbank;
                    }
                    if (paymentSystem.Name == Brarovo.Data.PaymentSystemNames.TRPOS.Name)
                    {
                        return ApiData.Payments.PaymentTypeKind.Card_TrPos;
                    }           
                }
            }
            return ApiData.Payments.PaymentTypeKind.Unknown;
        }

        /// <summary>
        /// (V8Preview6's, as V9/V10 have it.) Builds a payment item for the given type; authData is
        /// required for every kind, though only write-off uses it.
        /// </summary>
        public static Data.IPaymentItem CreatePaymentItem(this Data.IPaymentType paymentType, Guid id, ApiData.Payments.IPaymentItemAdditionalData additionalData, Guid? guestId, Data.IAuthData authData)
        {
            if (authData == null)
            {
                throw new ArgumentNullException(nameof(authData));
            }

            // Type patterns are tried from top to bottom and the first match wins, so a type that
            // implements several of these interfaces is handled by the earliest case.
            // INonCashPaymentType comes after the external, IBraratroCard51PaymentType and voucher
            // cases, so those types reach their own branches even if they also implement it.
            switch (paymentType)
            {
                case Data.ICashPaymentType cashPaymentType:
                    return ServiceFactory.Instance.DataFactory.CreateCashPaymentItem(id, cashPaymentType, guestId);

                // Builds the item from the base type, then records the configurable type as its
                // real type.
                case Data.IConfigurablePaymentType configurablePaymentType:
                    // The base type runs through this same switch, so its own additionalData and
                    // authData rules apply, and the recursion continues if the base is
                    // configurable too.
                    var paymentItem = configurablePaymentType.BasePaymentType.CreatePaymentItem(id, additionalData, guestId, authData);
                    paymentItem.SetRealType(configurablePaymentType);
                    return paymentItem;

                case Data.ICreditPaymentType creditPaymentType:
                    if (additionalData == null)
                    {
                        throw new ArgumentNullException(nameof(additionalData));
                    }
                    // additionalData must be CreditPaymentItemAdditionalData; a non-null object of
                    // another type throws InvalidCastException from the cast.
                    return ServiceFactory.Instance.DataFactory.CreateCreditPaymentItem(id, creditPaymentType, guestId, ((ApiData.Payments.CreditPaymentItemAdditionalData) additionalData).CounteragentUserId);

                case Data.IExternalPaymentType externalPaymentType:
                    // Additional data is optional here: null gives the item null custom data.
                    return ServiceFactory.Instance.DataFactory.CreateExternalPaymentItem(id, externalPaymentType, guestId, ((ApiData.Payments.ExternalPaymentItemAdditionalData) additionalData)?.CustomData);

                case Data.IBraratroCard51PaymentType braratroCard51PaymentType:
                    if (additionalData == null)
                    {
                        throw new ArgumentNullException(nameof(additionalData));
                    }
                    var braratroCardAdditionalData = (ApiData.Payments.BraratroCard51PaymentItemAdditionalData) additionalData;
                    // Builds authorization data from the credential and from the search scope
                    // mapped through BraratroCardSearchScopeMapping; an unmapped scope throws
                    // KeyNotFoundException. guestId is not passed for this kind.
                    var authorizationData = new Data.BraratroCard51.AuthorizationData(braratroCardAdditionalData.Credential, braratroCardAdditionalData.SearchScope.FindBraratroCardSearchScope(), false, false);
                    return ServiceFactory.Instance.DataFactory.CreateBraratroCard51PaymentItem(id, braratroCard51PaymentType, authorizationData);

                case Data.IVoucherPaymentType voucherPaymentType:
                    if (additionalData == null)
                    {
                        throw new ArgumentNullException(nameof(additionalData));
                    }
                    // The cast requires VoucherPaymentItemAdditionalData, and its Count is handed
                    // to the data factory.
                    return ServiceFactory.Instance.DataFactory.CreateVoucherPaymentItem(id, voucherPaymentType, guestId, ((ApiData.Payments.VoucherPaymentItemAdditionalData) additionalData).Count);

                case Data.INonCashPaymentType nonCashPaymentType:
                    // Types with a payment system take converted external data; types without one
                    // take an optional card number (V8's card data holds no custom data).
                    if (nonCashPaymentType.PaymentSystem != null)
                    {
                        return ServiceFactory.Instance.DataFactory.CreateExternalNonCashPaymentItem(id, nonCashPaymentType, ConvertFromApi(additionalData));
                    }
                    // With null additionalData the card number is null; a non-null object of
                    // another type throws InvalidCastException.
                    return ServiceFactory.Instance.DataFactory.CreateCardPaymentItem(id, nonCashPaymentType, guestId, ((ApiData.Payments.CardPaymentItemAdditionalData) additionalData)?.CardNumber, null);

                case Data.IWriteoffPaymentType writeoffPaymentType:
                    // Casting null yields null without throwing, so the null check after the cast
                    // still works; a non-null object of another type throws InvalidCastException
                    // here.
                    var writeoffAdditionalData = (ApiData.Payments.WriteoffPaymentItemAdditionalData) additionalData;
                    if (writeoffAdditionalData == null)
                    {
                        throw new ArgumentNullException(nameof(additionalData));
                    }
                    // Ratio is optional, but when given only 1 or -1 are accepted.
                    if (writeoffAdditionalData.Ratio.HasValue && Math.Abs(writeoffAdditionalData.Ratio.Value) != 1)
                    {
                        throw new ArgumentException("writeoffPaymentItemAdditionalData.Ratio must be 1 or -1.");
                    }

                    // The CAN_CLOSE_ON_THE_HOUSE check for authData.User runs only after the
                    // argument checks pass, so malformed input is reported before any permission
                    // failure.
                    Editors.EditSessionWriter.CheckPermission(authData.User, "create writeoff payment item", Brarovo.Data.Permission.CAN_CLOSE_ON_THE_HOUSE);

                    // V8's write-off data names no authorizing user.
                    return ServiceFactory.Instance.DataFactory.CreateWriteoffPaymentItem(id, writeoffPaymentType, authData, writeoffAdditionalData.Reason, writeoffAdditionalData.Ratio, null);
            }

            // Reached by any payment type that implements none of the interfaces in the switch.
            throw new NotSupportedException(string.Format("Creating payment items of type {0} is not implemented.", paymentType.GetType()));
        }

        /// <summary>
        /// (V8Preview6's, as V10 has it.) Reverse of creating a payment item: cash and unknown types
        /// yield null. The item is cast to the interface matching the type, so a mismatched pair throws.
        /// </summary>
        public static ApiData.Payments.IPaymentItemAdditionalData GetAdditionalData(this Data.IPaymentType paymentType, Data.IPaymentItem paymentItem)
        {
            if (paymentType == null)
            {
                throw new ArgumentNullException(nameof(paymentType));
            }
            if (paymentItem == null)
            {
                throw new ArgumentNullException(nameof(paymentItem));
            }

            // The cases follow the same order as in CreatePaymentItem, so an item is read back by
            // the same branch that built it.
            switch (paymentType)
            {
                case Data.ICashPaymentType cashPaymentType:
                    return null;

                case Data.IConfigurablePaymentType configurablePaymentType:
                    return configurablePaymentType.BasePaymentType.GetAdditionalData(paymentItem);

                case Data.ICreditPaymentType creditPaymentType:
                    // Credit reads CreditCounteragentId straight from the IPaymentItem interface,
                    // so no cast is needed.
                    return new ApiData.Payments.CreditPaymentItemAdditionalData { CounteragentUserId = paymentItem.CreditCounteragentId };

                case Data.IExternalPaymentType externalPaymentType:
                    return new ApiData.Payments.ExternalPaymentItemAdditionalData { CustomData = ((Data.IExternalPaymentItem) paymentItem).CustomData };

                case Data.IBraratroCard51PaymentType braratroCard51PaymentType:
                    var braratroCard51PaymentItem = (Data.BraratroCard51.IBraratroCard51PaymentItem) paymentItem;
                    // An item without authorization data gives null rather than an empty
                    // additional-data object.
                    if (braratroCard51PaymentItem.AuthorizationData == null)
                    {
                        return null;
                    }
                    return new ApiData.Payments.BraratroCard51PaymentItemAdditionalData
                    {
                        Credential = braratroCard51PaymentItem.AuthorizationData.Credential,
                        SearchScope = BraratroCardSearchScopeMapping.First(p => p.Value == braratroCard51PaymentItem.AuthorizationData.SearchScope).Key
                    };

                case Data.IVoucherPaymentType voucherPaymentType:
                    return new ApiData.Payments.VoucherPaymentItemAdditionalData { Count = ((Data.IVoucherPaymentItem) paymentItem).Count };

                case Data.INonCashPaymentType nonCashPaymentType:
                    if (nonCashPaymentType.PaymentSystem == null)
                    {
                        var cardPaymentItem = (IManualCardPaymentItem) paymentItem;

                        // Mirrors the card branch of CreatePaymentItem; a null stored card number
                        // comes back as an empty string.
                        return new ApiData.Payments.CardPaymentItemAdditionalData { CardNumber = cardPaymentItem.CardNumber ?? string.Empty };
                    }
                    // If no external payment type is found, or it returns no data, ConvertToApi
                    // receives null and this returns null.
                    return ConvertToApi(nonCashPaymentType.TryGetExternalPaymentType()?.GetAdditionalData(paymentItem));

                case Data.IWriteoffPaymentType writeoffPaymentType:
                    var writeoffPaymentItem = (Data.IWriteoffPaymentItem) paymentItem;
                    // Reason and Ratio are copied back as stored, so a null Ratio stays null.
                    return new ApiData.Payments.WriteoffPaymentItemAdditionalData { Reason = writeoffPaymentItem.Reason, Ratio = writeoffPaymentItem.Ratio };
            }

            // Types that match no case yield null here instead of throwing as CreatePaymentItem
            // does.
            return null;
        }

        /// <summary>
        /// Конвертировать данные из АПИ
        /// </summary>
        /// <param name="additionalData">Данные от API</param>
        /// <returns>Данные для использования в сервере</returns>
        /// <exception cref="System.NotImplementedException">Если такая конвертация ещё не реализована</exception>
        private static IExternalPaymentItemAdditionalData ConvertFromApi(ApiData.Payments.IPaymentItemAdditionalData additionalData)
        {
            // Null maps to null; any non-null type other than the Weldelix one throws instead of
            // being dropped.
            if (additionalData != null)
            {
                if (additionalData is ApiData.Payments.WeldelixPaymentItemAdditionalData weldelixAdditionalData)
                {
                    // Copies WeldelixCardNumber into the server object's CardNumber; no other
                    // field is set.
                    return new WeldelixPaymentItemAdditionalData
                    {
                        CardNumber = weldelixAdditionalData.WeldelixCardNumber,
                    };
                }
                throw new NotImplementedException(
                    $"Converting additional data of type {additionalData.GetType()} is not implemented.");
            }
            return null;
        }

        /// <summary>
        /// Конвертировать данные в АПИ 
        /// </summary>
        /// <param name="additionalData">Данные от сервера</param>
        /// <returns>Данные для API</returns>
        /// <exception cref="System.NotImplementedException">Если такая конвертация ещё не реализована</exception>
        private static ApiData.Payments.IPaymentItemAdditionalData ConvertToApi(IExternalPaymentItemAdditionalData additionalData)
        {
            // Mirror of ConvertFromApi: null maps to null, and only the Weldelix type is converted.
            if (additionalData != null)
            {
                if (additionalData is WeldelixPaymentItemAdditionalData weldelixAdditionalData) 
                {
                    // Reverse of the mapping in ConvertFromApi: CardNumber goes back to
                    // WeldelixCardNumber.
                    return new ApiData.Payments.WeldelixPaymentItemAdditionalData
                    {
                        WeldelixCardNumber = weldelixAdditionalData.CardNumber,
                    };
                }
                throw new NotImplementedException(
                    $"Converting additional data of type {additionalData.GetType()} is not implemented.");
            }
            return null;
        }

        /// <summary>
        /// Найти SearchScope из ядра, который соотвествует переданному из API
        /// </summary>
        /// <param name="apiSearchScope">SearchScope из API</param>
        /// <returns>SearchScope из ядра</returns>
        private static Data.BraratroCard51.SearchScope FindBraratroCardSearchScope(this IxteMexApiV8::IxteMex.Api.Data.Payments.BraratroCard51SearchScope apiSearchScope)
        {
            // For example, BonusCard maps to the server's BonusCard; any value outside the five
            // keys throws KeyNotFoundException with the value in the message.
            if (BraratroCardSearchScopeMapping.ContainsKey(apiSearchScope))
            {
                return BraratroCardSearchScopeMapping[apiSearchScope];
            }

            throw new KeyNotFoundException(
                $"braratroCard51 search scope {apiSearchScope} can not be converted into Brarovo SearchScope.");
        }
    }
}
