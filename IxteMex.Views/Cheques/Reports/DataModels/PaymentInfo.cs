/*
 * Turns an IPaymentItem into an immutable record for reports. Create reads the type name, sum,
 * cash and card flags, counteragent name and card number, external-processing flag and prepay flag
 * from the item. It returns the result through AsSequence as an IEnumerable, while the public
 * constructor builds a record directly from plain values.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
namespace IxteMex.Views.Cheques.Reports.DataModels
{
    public sealed class PaymentInfo
    {
        public static IEnumerable<PaymentInfo> Create(IPaymentItem paymentItem)
        {
            // A null item fails fast with ArgumentNullException before any of its properties is
            // read.
            if (paymentItem == null)
                throw new ArgumentNullException(nameof(paymentItem));

            // IsCash and IsCard come from calls on the payment type, and the counteragent values
            // come from calls on the item, so all of them are fixed at the moment Create runs.
            return new PaymentInfo(
                paymentItem.Type.Name,
                paymentItem.Sum,
                paymentItem.Type.IsCash(),
                paymentItem.Type.IsCard(),
                paymentItem.GetCounteragentName(),
                paymentItem.GetCounteragentCardNumber(),
                paymentItem.IsProcessedExternally,
                paymentItem.Prepay).AsSequence();
        }

        public PaymentInfo(string name, decimal sum, bool isCash, bool isCard, string counteragentName,
            string counteragentCardNumber, bool isProcessedExternally, bool isPrepay)
        {
            Name = name;
            Sum = sum;
            IsCash = isCash;
            IsCard = isCard;
            CounteragentName = counteragentName;
            CounteragentCardNumber = counteragentCardNumber;
            IsProcessedExternally = isProcessedExternally;
            IsPrepay = isPrepay;
        }

        public string Name { get; }
        public decimal Sum { get; }
        public bool IsCash { get; }
        public bool IsCard { get; }
        public string CounteragentName { get; }
        public string CounteragentCardNumber { get; }
        public bool IsProcessedExternally { get; }
        public bool IsPrepay { get; }
    }
}
