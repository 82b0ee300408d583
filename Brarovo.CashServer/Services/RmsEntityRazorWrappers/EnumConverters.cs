/*
 * Extension methods that translate cash-server enums and enum-like reference types into the
 * matching values of the print-template wrapper model, with one Convert overload per source type.
 * The wrapper classes call them from property getters, so a conversion runs on every property
 * read, and an unmapped value raises an exception at that read rather than when the wrapper is
 * built. True enums are mapped with switch statements. Reference types, which can be null, are
 * compared against their static members in if-chains. Each overload throws when it meets a value
 * it does not map instead of returning a fallback.
 */
using System;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Core;
using Brarovo.Common;
using Brarovo.Common.Localization;
using Brarovo.Data;
using Brarovo.Framework;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.RmsEntityRazorWrappers
{
    public static class EnumConverters
    {
        /// <summary>
        /// Maps the two supported routines one to one; any other value, including an undefined
        /// integer cast to the enum, throws UnsupportedEnumValueException naming the parameter.
        /// </summary>
        internal static IxteMex.PrintTemplates.RmsEntityWrappers.ServiceMode Convert(this CashServerRoutine serviceMode)
        {
            switch(serviceMode)
            {
                case CashServerRoutine.FastFood:
                    return IxteMex.PrintTemplates.RmsEntityWrappers.ServiceMode.FastFood;

                case CashServerRoutine.TableService:
                    return IxteMex.PrintTemplates.RmsEntityWrappers.ServiceMode.TableService;

                default:
                    throw new UnsupportedEnumValueException<CashServerRoutine>(nameof(serviceMode), serviceMode);
            }
        }

        /// <summary>
        /// ProductType is a reference type with static instances, hence the null check and the ==
        /// chain instead of a switch. Six instances map to template values; any other instance
        /// throws ArgumentOutOfRangeException carrying that instance.
        /// </summary>
        internal static IxteMex.PrintTemplates.RmsEntityWrappers.ProductType Convert(this Brarovo.Data.ProductType productType)
        {
            if (productType == null)
                throw new ArgumentNullException(nameof(productType));

            if (productType == Brarovo.Data.ProductType.DISH)
                return IxteMex.PrintTemplates.RmsEntityWrappers.ProductType.Dish;
            if (productType == Brarovo.Data.ProductType.GOODS)
                return IxteMex.PrintTemplates.RmsEntityWrappers.ProductType.Goods;
            if (productType == Brarovo.Data.ProductType.MODIFIER)
                return IxteMex.PrintTemplates.RmsEntityWrappers.ProductType.Modifier;
            if (productType == Brarovo.Data.ProductType.PREPARED)
                return IxteMex.PrintTemplates.RmsEntityWrappers.ProductType.Prepared;
            if (productType == Brarovo.Data.ProductType.RATE)
                return IxteMex.PrintTemplates.RmsEntityWrappers.ProductType.Rate;
            if (productType == Brarovo.Data.ProductType.SERVICE)
                return IxteMex.PrintTemplates.RmsEntityWrappers.ProductType.Service;

            throw new ArgumentOutOfRangeException(nameof(productType), productType, "Invalid product type.");
        }

        /// <summary>
        /// The five kinds map by identical names; an unknown value throws
        /// ArgumentOutOfRangeException with the offending value attached.
        /// </summary>
        internal static IxteMex.PrintTemplates.RmsEntityWrappers.MeasuringUnitKind Convert(this Brarovo.CashServer.Services.Data.MeasuringUnitKind measuringUnitKind)
        {
            switch (measuringUnitKind)
            {
                case Brarovo.CashServer.Services.Data.MeasuringUnitKind.Kilogram:
                    return IxteMex.PrintTemplates.RmsEntityWrappers.MeasuringUnitKind.Kilogram;
                case Brarovo.CashServer.Services.Data.MeasuringUnitKind.Litre:
                    return IxteMex.PrintTemplates.RmsEntityWrappers.MeasuringUnitKind.Litre;
                case Brarovo.CashServer.Services.Data.MeasuringUnitKind.Portion:
                    return IxteMex.PrintTemplates.RmsEntityWrappers.MeasuringUnitKind.Portion;
                case Brarovo.CashServer.Services.Data.MeasuringUnitKind.Piece:
                    return IxteMex.PrintTemplates.RmsEntityWrappers.MeasuringUnitKind.Piece;
                case Brarovo.CashServer.Services.Data.MeasuringUnitKind.Custom:
                    return IxteMex.PrintTemplates.RmsEntityWrappers.MeasuringUnitKind.Custom;
                default:
                    throw new ArgumentOutOfRangeException(nameof(measuringUnitKind), measuringUnitKind, "Invalid measuring unit kind.");
            }
        }
        
        /// <summary>
        /// When the external fiscal group is Card or NonCash, it replaces the payment group before
        /// mapping; any other external value leaves the payment group unchanged.
        /// </summary>
        internal static IxteMex.PrintTemplates.RmsEntityWrappers.PaymentGroup Convert(this Brarovo.Data.PaymentGroup paymentGroup, Brarovo.CashServer.Services.Data.Payment.ExternalFiscalPaymentTypeGroup externalFiscalPaymentTypeGroup)
        {
            // This check runs before the override, so a null payment group throws even when the
            // external group would have replaced it.
            if (paymentGroup == null)
                throw new ArgumentNullException(nameof(paymentGroup));

            Brarovo.Data.PaymentGroup grp;
            // Example: a payment group of CASH with an external group of Card becomes CARD here
            // and is returned as CreditCard below.
            switch (externalFiscalPaymentTypeGroup)
            {
                case Brarovo.CashServer.Services.Data.Payment.ExternalFiscalPaymentTypeGroup.Card:
                    grp = Brarovo.Data.PaymentGroup.CARD;
                    break;

                case Brarovo.CashServer.Services.Data.Payment.ExternalFiscalPaymentTypeGroup.NonCash:
                    grp = Brarovo.Data.PaymentGroup.NON_CASH;
                    break;

                default:
                    grp = paymentGroup;
                    break;

            }

            if (grp == Brarovo.Data.PaymentGroup.CASH)
                return IxteMex.PrintTemplates.RmsEntityWrappers.PaymentGroup.Cash;
            if (grp == Brarovo.Data.PaymentGroup.CARD)
                return IxteMex.PrintTemplates.RmsEntityWrappers.PaymentGroup.CreditCard;
            if (grp == Brarovo.Data.PaymentGroup.NON_CASH)
                return IxteMex.PrintTemplates.RmsEntityWrappers.PaymentGroup.NonCash;
            // WRITEOFF is reported to templates as Credit.
            if (grp == Brarovo.Data.PaymentGroup.WRITEOFF)
                return IxteMex.PrintTemplates.RmsEntityWrappers.PaymentGroup.Credit;

            // Reached for any group outside the four handled; the exception names the parameter
            // "group", not paymentGroup.
            throw new ArgumentOutOfRangeException("group", grp, "Invalid payment group.");
        }

        /// <summary>
        /// Three service types map by name; any other value throws ArgumentOutOfRangeException.
        /// </summary>
        internal static IxteMex.PrintTemplates.RmsEntityWrappers.OrderServiceType Convert(this Brarovo.CashServer.Services.Data.OrderServiceTypes orderServiceType)
        {
            switch (orderServiceType)
            {
                case Brarovo.CashServer.Services.Data.OrderServiceTypes.Common:
                    return IxteMex.PrintTemplates.RmsEntityWrappers.OrderServiceType.Common;
                case Brarovo.CashServer.Services.Data.OrderServiceTypes.DeliveryByCourier:
                    return IxteMex.PrintTemplates.RmsEntityWrappers.OrderServiceType.DeliveryByCourier;
                case Brarovo.CashServer.Services.Data.OrderServiceTypes.DeliveryPickup:
                    return IxteMex.PrintTemplates.RmsEntityWrappers.OrderServiceType.DeliveryPickup;
                default:
                    throw new ArgumentOutOfRangeException(nameof(orderServiceType), orderServiceType, "Invalid order service type.");
            }
        }

        /// <summary>
        /// Unlike the other overloads, this one is public and annotated as never returning null.
        /// </summary>
        [NotNull]
        public static IxteMex.PrintTemplates.RmsEntityWrappers.PayInOutTransactionType Convert(this TransactionType transactionType)
        {
            if (transactionType is null)
                throw new ArgumentNullException(nameof(transactionType));

            // object.Equals uses the type's Equals override if it has one and falls back to
            // reference equality otherwise.
            if (object.Equals(transactionType, TransactionType.PAYIN))
                return IxteMex.PrintTemplates.RmsEntityWrappers.PayInOutTransactionType.PayIn;
            if (object.Equals(transactionType, TransactionType.PAYOUT))
                return IxteMex.PrintTemplates.RmsEntityWrappers.PayInOutTransactionType.PayOut;
            if (object.Equals(transactionType, TransactionType.PAY_COLLECTION))
                return IxteMex.PrintTemplates.RmsEntityWrappers.PayInOutTransactionType.PayCollection;

            // Only PAYIN, PAYOUT and PAY_COLLECTION are supported; the message includes both the
            // raw value and the localized name to identify the rejected type.
            throw new NotSupportedException($"Transaction of type {transactionType._Value} ({transactionType.GetLocalName()}) is not supported.");
        }
    }
}
