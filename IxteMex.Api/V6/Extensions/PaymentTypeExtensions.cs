extern alias IxteMexApiV6;
using System;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Data.Payment;
using ApiData = IxteMexApiV6::IxteMex.Api.Data;
using CashServerWeldelixPaymentItemAdditionalData = Brarovo.CashServer.Services.Data.Payment.WeldelixPaymentItemAdditionalData;

namespace IxteMex.Api.V6.Extensions
{
    using Data = Brarovo.CashServer.Services.Data;

    internal static class PaymentTypeExtensions
    {
        public static ApiData.Payments.PaymentTypeKind GetPaymentTypeKind(this Data.IPaymentType paymentType)
        {
            // The null check has to come first because BaseType is read on the next line.
            if (paymentType == null)
            {
                throw new ArgumentNullException(nameof(paymentType));
            }

            // Classification works on the base payment type, so derived types are reported as the
            // kind of their base.
            paymentType = paymentType.BaseType;
            // Order of checks matters: cash is tested before any interface, and an braratroCard 5.1
            // type is returned as Unknown before the non-cash branch could classify it as a card.
            if (paymentType.IsCash())
            {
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
            // A card type without a payment system is plain Card; with a payment system it is
            // matched by name, and any unlisted system falls through to Unknown.
            if (paymentType is Data.INonCashPaymentType nonCashPaymentType)
            {
                var paymentSystem = nonCashPaymentType.PaymentSystem;
                // A non-card type with no payment system reaches neither branch and ends as
                // Unknown.
                if (paymentType.IsCard() && paymentSystem == null)
                {
                    return ApiData.Payments.PaymentTypeKind.Card;
                }
                if (paymentSystem != null)
                {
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
        /// Only an external payment type gives additional data (as V7's copy reads it); any other
        /// type gives null.
        /// </summary>
        public static ApiData.Payments.IPaymentItemAdditionalData GetAdditionalData(this Data.IPaymentType paymentType, Data.IPaymentItem paymentItem)
        {
            if (paymentType == null)
                throw new ArgumentNullException(nameof(paymentType));
            if (paymentItem == null)
                throw new ArgumentNullException(nameof(paymentItem));

            var externalPaymentType = (paymentType.BaseType as Data.INonCashPaymentType)?.TryGetExternalPaymentType();
            return ConvertToApi(externalPaymentType?.GetAdditionalData(paymentItem));
        }

        /// <summary>
        /// Creates an item of the concrete type, as V7's copy; V6's contract carries additional data only
        /// for an external payment system (Weldelix), so the types whose items need data of their own
        /// (credit, voucher, writeoff, braratroCard) can't be created through V6.
        /// </summary>
        public static Data.IPaymentItem CreatePaymentItem(this Data.IPaymentType paymentType, Guid id, ApiData.Payments.IPaymentItemAdditionalData additionalData, Data.IAuthData authData)
        {
            if (authData == null)
                throw new ArgumentNullException(nameof(authData));

            var dataFactory = Brarovo.CashServer.Services.ServiceFactory.Instance.DataFactory;
            switch (paymentType)
            {
                case Data.ICashPaymentType cashPaymentType:
                    return dataFactory.CreateCashPaymentItem(id, cashPaymentType, null);
                case Data.IConfigurablePaymentType configurablePaymentType:
                    var paymentItem = configurablePaymentType.BasePaymentType.CreatePaymentItem(id, additionalData, authData);
                    paymentItem.SetRealType(configurablePaymentType);
                    return paymentItem;
                case Data.ICreditPaymentType _:
                case Data.IBraratroCard51PaymentType _:
                case Data.IVoucherPaymentType _:
                case Data.IWriteoffPaymentType _:
                    break;
                case Data.IExternalPaymentType externalPaymentType:
                    return dataFactory.CreateExternalPaymentItem(id, externalPaymentType, null, null);
                case Data.INonCashPaymentType nonCashPaymentType:
                    if (nonCashPaymentType.PaymentSystem != null)
                        return dataFactory.CreateExternalNonCashPaymentItem(id, nonCashPaymentType, ConvertFromApi(additionalData));
                    return dataFactory.CreateCardPaymentItem(id, nonCashPaymentType, null, null, null);
            }
            throw new NotSupportedException($"Creating payment items of type {paymentType.GetType()} is not supported by V6's API.");
        }

        private static IExternalPaymentItemAdditionalData ConvertFromApi(ApiData.Payments.IPaymentItemAdditionalData additionalData)
        {
            if (additionalData == null)
                return null;

            var weldelixData = additionalData as ApiData.Payments.WeldelixPaymentItemAdditionalData;
            if (weldelixData != null)
                return new CashServerWeldelixPaymentItemAdditionalData { CardNumber = weldelixData.WeldelixCardNumber };

            throw new NotSupportedException($"Converting additional data of type {additionalData.GetType()} is not supported.");
        }

        private static ApiData.Payments.IPaymentItemAdditionalData ConvertToApi(IExternalPaymentItemAdditionalData additionalData)
        {
            if (additionalData == null)
                return null;

            var weldelixData = additionalData as CashServerWeldelixPaymentItemAdditionalData;
            if (weldelixData != null)
            {
                return new ApiData.Payments.WeldelixPaymentItemAdditionalData
                {
                    WeldelixCardNumber = weldelixData.CardNumber
                };
            }

            throw new NotSupportedException($"Converting additional data of type {additionalData.GetType()} is not supported.");
        }
    }
}
