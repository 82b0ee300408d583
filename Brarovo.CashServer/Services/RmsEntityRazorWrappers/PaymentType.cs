/*
 * Builds the print-template view of a payment type, choosing one of six nested wrapper classes by
 * the interfaces the cash-server payment type implements at runtime. The base properties are
 * shared by all wrappers and either read through to the wrapped object or query ServiceFactory
 * services on every access. Subtype-specific references, such as accounts, base payment types and
 * replacement discounts, are wrapped through WrapContext once, when the wrapper is constructed.
 * Create is the only entry point, since the class is abstract and its constructor is private.
 */
using System;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using RF = IxteMex.PrintTemplates.RmsEntityWrappers;

namespace Brarovo.CashServer.Services.RmsEntityRazorWrappers
{
    internal abstract class PaymentType : RF.IPaymentType
    {
        [NotNull]
        private readonly IPaymentType paymentType;

        /// <summary>
        /// Private, so only the nested classes can derive from it; it skips null checks because
        /// Create validates its arguments before any nested constructor runs.
        /// </summary>
        private PaymentType([NotNull] IPaymentType paymentType)
        {
            this.paymentType = paymentType;
        }

        /// <summary>
        /// Tests the interfaces in a fixed order and returns the first match: write-off,
        /// configurable, credit, cash, voucher, then non-cash. An object implementing several of
        /// them gets the wrapper for the earliest match.
        /// </summary>
        internal static PaymentType Create([NotNull] IPaymentType paymentType, [NotNull] WrapContext context)
        {
            if (paymentType == null)
                throw new ArgumentNullException(nameof(paymentType));
            if (context == null)
                throw new ArgumentNullException(nameof(context));

            if (paymentType is IWriteoffPaymentType writeoffPaymentType)
                return new WriteoffPaymentType(writeoffPaymentType, context);

            if (paymentType is IConfigurablePaymentType configurablePaymentType)
                return new ConfigurablePaymentType(configurablePaymentType, context);

            if (paymentType is ICreditPaymentType creditPaymentType)
                return new CreditPaymentType(creditPaymentType);

            if (paymentType is ICashPaymentType cashPaymentType)
                return new CashPaymentType(cashPaymentType);

            // Voucher is tested before non-cash, so an object matching both keeps its
            // voucher-specific IsAmountNominal; VoucherPaymentType still inherits the non-cash
            // members.
            if (paymentType is IVoucherPaymentType voucherPaymentType)
                return new VoucherPaymentType(voucherPaymentType, context);

            if (paymentType is INonCashPaymentType nonCashPaymentType)
                return new NonCashPaymentType(nonCashPaymentType, context);

            // A payment type implementing none of the six interfaces is rejected, with its runtime
            // type in the message.
            throw new ArgumentOutOfRangeException(nameof(paymentType), paymentType, $"PaymentType '{paymentType.GetType()}' not supported");
        }
        
        public bool Deleted => paymentType.Deleted;
        public string Name => paymentType.Name;
        /// <summary>
        /// Combines the stored payment group with the external fiscal group; the PaymentGroup
        /// overload in EnumConverters shows how Card and NonCash override it.
        /// </summary>
        public RF.PaymentGroup Group => paymentType.PaymentGroup.Convert(paymentType.GetExternalFiscalPaymentTypeGroup());
        /// <summary>
        /// Returns the same value as ProcessAsDiscount, so templates can use either name.
        /// </summary>
        public bool ProccessAsDiscount => ProcessAsDiscount;
        public bool ProcessAsDiscount => paymentType.ProcessAsDiscount;
        public bool PrintCheque => paymentType.PrintCheque;
        /// <summary>
        /// Queried from the payment service on every read, so the result follows the service's
        /// current state rather than a value captured at wrap time.
        /// </summary>
        public bool Enabled => ServiceFactory.Instance.Payment.IsEnabled(paymentType);
        public bool ValidForOrders => ServiceFactory.Instance.Payment.IsPaymentTypeValidForOrders(paymentType);
        public bool CanDisplayChange => paymentType.CanDisplayChange;

        // ReSharper disable MemberCanBePrivate.Local
        // ReSharper disable UnusedAutoPropertyAccessor.Local

        private sealed class WriteoffPaymentType : PaymentType, RF.IWriteoffPaymentType
        {
            internal WriteoffPaymentType([NotNull] Data.IWriteoffPaymentType paymentType, [NotNull] WrapContext context) : base(paymentType)
            {
                // Wrapped once, at construction, through the null-safe wrap call.
                this.Account = context.NullSafeWrapOrGetWrapped(paymentType.Account);
            }

            public RF.IAccount Account { get; }
        }

        private sealed class ConfigurablePaymentType : PaymentType, RF.IConfigurablePaymentType
        {
            internal ConfigurablePaymentType([NotNull] Data.IConfigurablePaymentType paymentType, [NotNull] WrapContext context) : base(paymentType)
            {
                // Uses the non-null-safe wrap call, unlike the other subtypes, and captures the
                // result at construction.
                BasePaymentType = context.WrapOrGetWrapped(paymentType.BasePaymentType);
            }

            public RF.IPaymentType BasePaymentType { get; }
        }

        private sealed class CreditPaymentType : PaymentType, RF.ICreditPaymentType
        {
            internal CreditPaymentType([NotNull] Data.ICreditPaymentType paymentType) : base(paymentType)
            {
            }
        }

        private sealed class CashPaymentType : PaymentType, RF.ICashPaymentType
        {
            internal CashPaymentType([NotNull] Data.ICashPaymentType paymentType) : base(paymentType)
            {
            }
        }

        private sealed class VoucherPaymentType : NonCashPaymentType, RF.IVoucherPaymentType
        {
            internal VoucherPaymentType([NotNull] Data.IVoucherPaymentType paymentType, [NotNull] WrapContext context) : base(paymentType, context)
            {
                // Copied at construction, after the base constructor has already wrapped
                // ReplaceDiscount.
                IsAmountNominal = paymentType.IsAmountNominal;
            }

            public bool IsAmountNominal { get; }
        }

        /// <summary>
        /// Not sealed, because VoucherPaymentType extends it.
        /// </summary>
        private class NonCashPaymentType : PaymentType, RF.INonCashPaymentType
        {
            internal NonCashPaymentType([NotNull] Data.INonCashPaymentType paymentType, [NotNull] WrapContext context) : base(paymentType)
            {
                // Wrapped once here and inherited by VoucherPaymentType.
                ReplaceDiscount = context.NullSafeWrapOrGetWrapped(paymentType.ReplaceDiscount);
            }

            public RF.IDiscountType ReplaceDiscount { get; }
        }

        // ReSharper restore UnusedAutoPropertyAccessor.Local
        // ReSharper restore MemberCanBePrivate.Local
    }
}
