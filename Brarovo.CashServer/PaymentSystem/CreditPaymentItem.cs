/*
 * Payment item for a credit payment that adds the counteragent's name to its payment info text.
 */
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.PaymentSystem
{
    /// <summary>
    /// Оплата кредитом (возникают непроведенные документы)
    /// </summary>
    public sealed class CreditPaymentItem : SimplePaymentItem, ICreditPaymentItem
    {
        private CreditPaymentItem()
        {
        }

        public CreditPaymentItem(
            Guid id,
            IPaymentType paymentType,
            decimal sum,
            Guid? guestId)
            : base(id, paymentType, sum, guestId)
        {
        }

        /// <summary>
        /// Null when the base type is not a credit payment type.
        /// </summary>
        public ICreditPaymentType Type => BaseType as ICreditPaymentType;

        public override string GetSpecialPaymentInfo()
        {
            var counteragent = ServiceFactory.Instance.ServerEntities.TryGet<IUser>(CreditCounteragentId);

            // With a user found for CreditCounteragentId, a name of Name gives " - Name"; with
            // none found the text is empty.
            return counteragent != null ? $" - {counteragent.Name}" : string.Empty;
        }
    }
}
