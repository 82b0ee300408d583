/*
 * Translates cash-server payment types and payment items to and from the API's payment model.
 * GetPaymentTypeKind reduces a payment type to its base type and sorts it into a PaymentTypeKind.
 * CreatePaymentItem builds a payment item through the shared service factory, casting the caller's
 * additional data to the class that matches the type. GetAdditionalData reads that same data back
 * out of an existing item. Both dispatch with type-pattern switches and unwrap configurable types
 * to their base payment type, and non-cash items tied to a payment system go through
 * ConvertFromApi and ConvertToApi. The two static dictionaries translate enums both ways: forward
 * by key and backward by searching values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using Brarovo.CashServer.Services.Data.Payment;
using Brarovo.Data;
using IxteMex.Api.Data.Payments;
using BraratroCard51 = Brarovo.CashServer.Services.Data.BraratroCard51;

namespace IxteMex.Api.V8Preview1.Extensions
{
    /// <summary>
    /// Расширения для типов оплаты.
    /// </summary>
    internal static class PaymentTypeExtensions
    {
        /// <summary>
        /// Возвращает вид типа оплаты.
        /// </summary>
        /// <param name="paymentType">Тип оплаты.</param>
        /// <returns>Вид типа оплаты.</returns>
        public static PaymentTypeKind GetPaymentTypeKind(this IPaymentType paymentType)
        {
            // A null type is rejected here because the next line dereferences it to read BaseType.
            if (paymentType is null)
            {
                throw new ArgumentNullException(nameof(paymentType));
            }

            // The parameter is overwritten with its base type, so every check below classifies
            // what the type is built on rather than the type as passed.
            paymentType = paymentType.BaseType;
            // Cash is tested before the switch, so a base type that IsCash() accepts is reported
            // as Cash whatever interfaces it also implements.
            if (paymentType.IsCash())
            {
                return PaymentTypeKind.Cash;
            }

            // Cases are tried top to bottom and the first matching interface wins, so a type
            // implementing several of them gets the earlier case and reordering can change
            // results.
            switch (paymentType)
            {
                case ICreditPaymentType _:
                    return PaymentTypeKind.Credit;

                case IWriteoffPaymentType _:
                    return PaymentTypeKind.Writeoff;

                case IVoucherPaymentType _:
                    return PaymentTypeKind.Voucher;

                case IExternalPaymentType _:
                    return PaymentTypeKind.External;

                // These card types get no dedicated kind and report Unspecified; since this case
                // precedes the non-cash one, it also wins for a type matching both.
                case IBraratroCard51PaymentType _:
                    return PaymentTypeKind.Unspecified;

                case INonCashPaymentType nonCashPaymentType:
                    var paymentSystem = nonCashPaymentType.PaymentSystem;
                    // A card type with no payment system is Card; otherwise the system name alone
                    // decides, e.g. a system named Sbrf gives Sbrf even when IsCard() is true, and
                    // an unrecognised name gives Unspecified.
                    if (paymentType.IsCard() && paymentSystem is null) {
                        return PaymentTypeKind.Card;
                    }
                    if (paymentSystem?.Name == PaymentSystemNames.SmartSale) {
                        return PaymentTypeKind.SmartSale;
                    }
                    if (paymentSystem?.Name == PaymentSystemNames.Sbrf) {
                        return PaymentTypeKind.Sbrf;
                    }
                    if (paymentSystem?.Name == PaymentSystemNames.Trpos) {
                        return PaymentTypeKind.Trpos;
                    }
                    return PaymentTypeKind.Unspecified;

            }

            // Types that are not cash and match no case fall through to Unspecified instead of
            // throwing.
            return PaymentTypeKind.Unspecified;
        }

        /// <summary>
        /// Создает элемент оплаты по типу
        /// </summary>
        /// <param name="paymentType">Тип оплаты.</param>
        /// <param name="id">Уникальный идентификатор.</param>
        /// <param name="additionalData">Дополнительные данные.</param>
        /// <returns>Элемент оплаты.</returns>
        public static IPaymentItem CreatePaymentItem(this IPaymentType paymentType, Guid id, IPaymentItemAdditionalData additionalData)
        {
            // Unlike GetPaymentTypeKind, this matches the type as passed, without BaseType, and
            // each case decides whether additionalData may be null; a non-null value of the wrong
            // class throws InvalidCastException at its cast.
            switch (paymentType)
            {
                case ICashPaymentType cash:
                    return ServiceFactory.Instance.DataFactory.CreateCashPaymentItem(id, cash);

                case IConfigurablePaymentType configurableType:
                {
                    // The item is built from the base type with the same id and data, then
                    // SetRealType records the configurable type on it, so the item's shape follows
                    // the base while it carries the configurable type.
                    var inner = CreatePaymentItem(configurableType.BasePaymentType, id, additionalData);
                    inner.SetRealType(configurableType);
                    return inner;
                }

                case ICreditPaymentType credit:
                {
                    // Credit, BraratroCard51 and voucher items require their data, so null throws
                    // ArgumentNullException before the cast.
                    var nnAdditionalData = additionalData ?? throw new ArgumentNullException(nameof(additionalData));
                    var paymentItemAdditionalData = (CreditPaymentItemAdditionalData) nnAdditionalData;
                    return ServiceFactory.Instance.DataFactory.CreateCreditPaymentItem(id, credit, null, paymentItemAdditionalData.CounteragentUserId);
                }

                case IExternalPaymentType externalPaymentType:
                {
                    // Null passes this cast and the ?. below turns it into null custom data, so
                    // external items can be created without additional data.
                    var paymentItemAdditionalData = (ExternalPaymentItemAdditionalData) additionalData;
                    return ServiceFactory.Instance.DataFactory.CreateExternalPaymentItem(id, externalPaymentType, null, paymentItemAdditionalData?.CustomData);
                }

                case IBraratroCard51PaymentType braratroCard51PaymentType:
                {
                    var nnAdditionalData = additionalData ?? throw new ArgumentNullException(nameof(additionalData));
                    var paymentItemAdditionalData = (BraratroCard51PaymentItemAdditionalData) nnAdditionalData;
                    // The API search scope is translated through BraratroCardSearchScopeMapping; a
                    // value missing from it throws KeyNotFoundException.
                    var authorizationData = new AuthorizationData(paymentItemAdditionalData.Credential, BraratroCardSearchScopeMapping[paymentItemAdditionalData.SearchScope], false, false);
                    return ServiceFactory.Instance.DataFactory.CreateBraratroCard51PaymentItem(id, braratroCard51PaymentType, authorizationData);
                }

                case IVoucherPaymentType voucher:
                {
                    var nnAdditionalData = additionalData ?? throw new ArgumentNullException(nameof(additionalData));
                    var paymentItemAdditionalData = (VoucherPaymentItemAdditionalData) nnAdditionalData;
                    return ServiceFactory.Instance.DataFactory.CreateVoucherPaymentItem(id, voucher, null, paymentItemAdditionalData.Count);
                }

                case INonCashPaymentType nonCash:
                {
                    // A non-cash type with a payment system becomes an external non-cash item
                    // whose data goes through ConvertFromApi, where null stays null.
                    if (nonCash.PaymentSystem is object)
                    {
                        return ServiceFactory.Instance.DataFactory.CreateExternalNonCashPaymentItem(id, nonCash, ConvertFromApi(additionalData));
                    }

                    // Without a payment system the type is handled as a manually entered card, and
                    // null data yields a null card number.
                    var cardAdditionalData = (CardPaymentItemAdditionalData)additionalData;
                    return ServiceFactory.Instance.DataFactory.CreateCardPaymentItem(id, nonCash, null, cardAdditionalData?.CardNumber);
                }
                case IWriteoffPaymentType writeoffPaymentType:
                    {
                        var writeoffPaymentItemAdditionalData = (WriteoffPaymentItemAdditionalData)additionalData;
                        // The cast above lets null through, so null is checked explicitly here.
                        if (writeoffPaymentItemAdditionalData is null) throw new ArgumentNullException(nameof(additionalData));
                        // Ratio may be absent or have absolute value 1: -1 passes because
                        // Math.Abs(-1) is 1, while 0 or 2 throw ArgumentException.
                        if (writeoffPaymentItemAdditionalData.Ratio is not null && Math.Abs(writeoffPaymentItemAdditionalData.Ratio.Value) != 1)
                            throw new ArgumentException("writeoffPaymentItemAdditionalData.Ratio must be 1 or -1.");
                        return ServiceFactory.Instance.DataFactory.CreateWriteoffPaymentItem(id,
                            writeoffPaymentType, 
                            writeoffPaymentItemAdditionalData.Reason,
                            writeoffPaymentItemAdditionalData.Ratio);
                    }
            }
            // Any type not covered above throws NotImplementedException naming its runtime type.
            throw new NotImplementedException($"Creating payment items of type {paymentType.GetType()} is not implemented.");
        }

        /// <summary>
        /// Возвращает дополнительные данные элемента оплаты.
        /// </summary>
        /// <param name="paymentType">Тип оплаты.</param>
        /// <param name="paymentItem">Элемент оплаты.</param>
        /// <returns>Дополнительные данные элемента оплаты.</returns>
        public static IPaymentItemAdditionalData GetAdditionalData(this IPaymentType paymentType, IPaymentItem paymentItem)
        {
            if (paymentType is null)
            {
                throw new ArgumentNullException(nameof(paymentType));
            }

            if (paymentItem is null)
            {
                throw new ArgumentNullException(nameof(paymentItem));
            }

            // Mirrors CreatePaymentItem case by case, reading back the data its matching branch
            // accepts; each cast assumes paymentItem was made for this paymentType and throws
            // InvalidCastException otherwise.
            switch (paymentType)
            {
                case ICashPaymentType _:
                    return null;

                case IConfigurablePaymentType configururable:
                    // Configurable types delegate to their base type, matching how
                    // CreatePaymentItem builds them.
                    return configururable.BasePaymentType.GetAdditionalData(paymentItem);

                case ICreditPaymentType _:
                    return new CreditPaymentItemAdditionalData { CounteragentUserId = paymentItem.CreditCounteragentId };

                case IExternalPaymentType _:
                    return new ExternalPaymentItemAdditionalData { CustomData = ((IExternalPaymentItem)paymentItem).CustomData };

                case IBraratroCard51PaymentType _:
                    var braratroCard51PaymentItem = (IBraratroCard51PaymentItem)paymentItem;
                    // An item without authorization data reports no additional data rather than
                    // throwing.
                    if (braratroCard51PaymentItem.AuthorizationData is null) return null;
                    // SearchScope is recovered by searching the mapping's values with First, which
                    // throws InvalidOperationException if the item's scope is not among them.
                    return new BraratroCard51PaymentItemAdditionalData
                    {
                        Credential = braratroCard51PaymentItem.AuthorizationData.Credential,
                        SearchScope = BraratroCardSearchScopeMapping.First(p => p.Value == braratroCard51PaymentItem.AuthorizationData.SearchScope).Key,
                    };

                case IVoucherPaymentType _:
                    return new VoucherPaymentItemAdditionalData
                    {
                        Count = ((IVoucherPaymentItem)paymentItem).Count
                    };

                case INonCashPaymentType nonCashPaymentType:
                    // Without a payment system the item is read as a manual card and a null card
                    // number becomes an empty string; with one, the data comes from the external
                    // payment type through ConvertToApi, and a null from TryGetExternalPaymentType
                    // or its data ends as null.
                    return nonCashPaymentType.PaymentSystem is null
                        ? (IPaymentItemAdditionalData)new CardPaymentItemAdditionalData
                        {
                            CardNumber = ((IManualCardPaymentItem)paymentItem).CardNumber ?? string.Empty
                        }
                        : ConvertToApi(nonCashPaymentType.TryGetExternalPaymentType()?.GetAdditionalData(paymentItem));

                case IWriteoffPaymentType _:
                    var writeoffItem = (IWriteoffPaymentItem)paymentItem;
                    return new WriteoffPaymentItemAdditionalData{ Reason = writeoffItem.Reason, Ratio = writeoffItem.Ratio};
            }
            // Types matching no case yield null, whereas CreatePaymentItem throws for them.
            return null;
        }

        /// <summary>
        /// Translates API additional data for external non-cash items into the cash-server form;
        /// ConvertToApi performs the reverse translation.
        /// </summary>
        private static IExternalPaymentItemAdditionalData ConvertFromApi(IPaymentItemAdditionalData additionalData)
        {
            switch (additionalData)
            {
                case PlaziusPaymentItemAdditionalData plazius:

                    // DiscountSums is copied only when DiscountSum has no value: DiscountSum 50
                    // drops any per-key sums, while DiscountSum null with key k mapped to (10, 2)
                    // becomes DiscountSumAndAmount(10, 2). The id type is mapped by key and throws
                    // KeyNotFoundException if absent.
                    return new BraratroNetPaymentItemAdditionalData
                    {
                        CardExternalId = plazius.CardExternalId,
                        DiscountSum = plazius.DiscountSum,
                        DiscountSums = !plazius.DiscountSum.HasValue && plazius.DiscountSums != null
                            ? plazius.DiscountSums.ToDictionary(x => x.Key, x => new DiscountSumAndAmount(x.Value.Item1, x.Value.Item2))
                            : null,
                        CardNumberOrBarcode = plazius.CardNumberOrBarcode,
                        CardExternalIdType = BraratroNetExternalIdTypeMapping[plazius.CardExternalIdType]
                    };

                case IxteMex.Api.Data.Payments.WeldelixPaymentItemAdditionalData weldelix:

                    return new Brarovo.CashServer.Services.Data.Payment.WeldelixPaymentItemAdditionalData
                    {
                        CardNumber = weldelix.WeldelixCardNumber
                    };
                // Type patterns never match null, so null reaches this case and maps to null.
                case null:
                    return null;
            }

            // Any other data class throws NotImplementedException naming its runtime type.
            throw new NotImplementedException($"Converting additional data of type {additionalData.GetType()} is not implemented.");
        }
        
        /// <summary>
        /// Создает api объект по объекту из Front
        /// </summary>
        /// <param name="additionalData">данные для создания api объекта</param>
        /// <returns>Api объект</returns>
        /// <exception cref="NotImplementedException"></exception>
        private static IPaymentItemAdditionalData ConvertToApi(IExternalPaymentItemAdditionalData additionalData)  => additionalData switch {
                BraratroNetPaymentItemAdditionalData braratroNetData => new PlaziusPaymentItemAdditionalData {
                    CardExternalId = braratroNetData.CardExternalId,
                    DiscountSum = braratroNetData.DiscountSum,
                    DiscountSums = braratroNetData.DiscountSums?.ToDictionary(x => x.Key, x => (x.Value.DiscountSum, x.Value.DiscountAmount)),
                    CardNumberOrBarcode = braratroNetData.CardNumberOrBarcode,
                    CardExternalIdType = BraratroNetExternalIdTypeMapping.First(p => p.Value == braratroNetData.CardExternalIdType).Key
                },
                Brarovo.CashServer.Services.Data.Payment.WeldelixPaymentItemAdditionalData weldelixData => new IxteMex.Api.Data.Payments.WeldelixPaymentItemAdditionalData {
                    WeldelixCardNumber = weldelixData.CardNumber
                },
                null => null,
                _ => throw new NotImplementedException($"Converting additional data of type {additionalData.GetType()} is not implemented.")
            };

        /// <summary>
        /// Used forward by key in CreatePaymentItem and backward by value in GetAdditionalData,
        /// where First returns the first key whose value matches, so each target value must appear
        /// once.
        /// </summary>
        private static readonly Dictionary<BraratroCard51SearchScope, BraratroCard51.SearchScope> BraratroCardSearchScopeMapping = new Dictionary<BraratroCard51SearchScope, BraratroCard51.SearchScope>
        {
            {BraratroCard51SearchScope.Device, BraratroCard51.SearchScope.Device},
            {BraratroCard51SearchScope.Network, BraratroCard51.SearchScope.Network},
            {BraratroCard51SearchScope.Server, BraratroCard51.SearchScope.Server},
            {BraratroCard51SearchScope.Venture, BraratroCard51.SearchScope.Venture},
            {BraratroCard51SearchScope.Online, BraratroCard51.SearchScope.Online},
        };

        /// <summary>
        /// Used forward by ConvertFromApi and backward by ConvertToApi through First over its
        /// values; an enum member on either side without an entry here makes those conversions
        /// throw.
        /// </summary>
        private static readonly Dictionary<BraratroNetCardExternalIdType, BraratroNetExternalIdType> BraratroNetExternalIdTypeMapping = new Dictionary<BraratroNetCardExternalIdType, BraratroNetExternalIdType>
        {
            { BraratroNetCardExternalIdType.Undefined, BraratroNetExternalIdType.Undefined },
            { BraratroNetCardExternalIdType.CardNumber, BraratroNetExternalIdType.CardNumber },
            { BraratroNetCardExternalIdType.IdEncryptedTrack2, BraratroNetExternalIdType.IdEncryptedTrack2 },
            { BraratroNetCardExternalIdType.MagnetTrack2, BraratroNetExternalIdType.MagnetTrack2 },
        };
    }
}
