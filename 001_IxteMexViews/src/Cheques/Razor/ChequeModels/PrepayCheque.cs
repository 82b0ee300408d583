/*
 * Builds the printable prepayment cheque model from cash-server data. Create checks its inputs,
 * makes one ConvertContext, converts the common and cash cheque data, and hands that same context
 * to the private constructor. The constructor then converts the order and wraps each payment type
 * and currency through that context. Each raw prepay tuple becomes a PrepayInfo, and the first one
 * also supplies the cheque's own Sum, PaymentType, Comment and CurrencyInfo. PrepayInfo is an
 * immutable holder that rejects a null payment type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Data;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;
using IxteMex.PrintTemplates.RmsEntityWrappers;
using IxteMex.Views.Cheques.Razor.DataModels;
using IPaymentType = IxteMex.PrintTemplates.RmsEntityWrappers.IPaymentType;

namespace IxteMex.Views.Cheques.Razor.ChequeModels {
    internal sealed class PrepayCheque : CashChequeBase, IPrepayCheque {

        public bool IsReturn { get; }

        public IOrder Order { get; }

        public IEnumerable<IPrepayInfo> Prepays { get; }

        private PrepayCheque(
            ConvertContext context,
            IChequeCommonInfo commonInfo,
            ICashChequeInfo chequeInfo,
            bool isReturn,
            IBaseOrder order,
            IReadOnlyCollection<(decimal sum, Brarovo.CashServer.Services.Data.IPaymentType paymentType, Brarovo.CashServer.Services.Data.CurrencyInfo currencyInfo, string comment)> prepays) : base(commonInfo, chequeInfo) {
            IsReturn = isReturn;
            Order = context.ConvertOrGetConverted(order);
            // ToList runs the projection once, so every pass over Prepays yields the same
            // PrepayInfo objects. A tuple with a null currencyInfo gets a null CurrencyInfo rather
            // than a converted one.
            Prepays = prepays.Select(prepay => new PrepayInfo(
                prepay.sum,
                context.WrapContext.WrapOrGetWrapped(prepay.paymentType),
                prepay.comment,
                prepay.currencyInfo != null ? new IxteMex.Views.Cheques.Razor.DataModels.CurrencyInfo(
                    context.WrapContext.WrapOrGetWrapped(prepay.currencyInfo.Currency),
                    prepay.currencyInfo.Rate,
                    prepay.currencyInfo.Sum)
                    : null))
                .ToList();
            // First() throws on an empty sequence, and Create rejects an empty collection for that
            // reason. For example, with prepays (100, cash, "a") and (50, card, "b"), the cheque
            // gets Sum 100, the cash payment type and comment "a".
            var firstPrepay = Prepays.First();
            Sum = firstPrepay.Sum;
            PaymentType = firstPrepay.PaymentType;
            Comment = firstPrepay.Comment;
            CurrencyInfo = firstPrepay.CurrencyInfo;

        }

        internal static IPrepayCheque Create(
            ChequeCommonData chequeCommonData,
            CashChequeData cashChequeData,
            bool isReturn,
            IBaseOrder order,
            IReadOnlyCollection<(decimal sum, Brarovo.CashServer.Services.Data.IPaymentType paymentType, Brarovo.CashServer.Services.Data.CurrencyInfo currencyInfo, string comment)> prepays) {
            if (chequeCommonData == null) throw new ArgumentNullException(nameof(chequeCommonData));
            if (cashChequeData == null) throw new ArgumentNullException(nameof(cashChequeData));
            if (order == null) throw new ArgumentNullException(nameof(order));
            if (prepays == null) throw new ArgumentNullException(nameof(prepays));
            if (prepays.Count == 0) throw new ArgumentException("Prepays collection must be non-empty.", nameof(prepays));
            // A new context per cheque means repeated conversions of the same entity while
            // building this cheque go through one shared context.
            var context = new ConvertContext();

            return new PrepayCheque(context,
                context.Convert(chequeCommonData),
                context.Convert(cashChequeData),
                isReturn,
                order,
                prepays);
        }

        public decimal Sum { get; }

        public IPaymentType PaymentType { get; }

        public string Comment { get; }

        public ICurrencyInfo CurrencyInfo { get; }
    }

    public sealed class PrepayInfo: IPrepayInfo {

        public PrepayInfo(decimal sum, IPaymentType paymentType, string comment, ICurrencyInfo currencyInfo) {
            // Only the payment type is required; the sum may be any value, and the comment and
            // currency may be null.
            if (paymentType == null) throw new ArgumentNullException(nameof(paymentType));
            Sum = sum;
            PaymentType = paymentType;
            Comment = comment;
            CurrencyInfo = currencyInfo;
        }

        public decimal Sum { get; }

        public IPaymentType PaymentType { get; }

        public string Comment { get; }

        public ICurrencyInfo CurrencyInfo { get; }
    }
} 
