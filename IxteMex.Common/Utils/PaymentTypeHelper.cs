using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Payment;
using Brarovo.Data;

namespace IxteMex.Common.Utils
{
    /// <summary>
    /// Вспомогательный класс работы с <see cref="IPaymentType"/>.
    /// </summary>
    public static class PaymentTypeHelper
    {
        /// <summary>
        /// Проверка доступности типа оплаты <paramref name="item"/> при регистрации аванса/оплаты в группе <paramref name="targetGroup"/>.
        /// </summary>
        /// <param name="item">Тип оплаты.</param>
        /// <param name="targetGroup">Выбираемая группа типов оплат.</param>
        public static bool IsEnabledPaymentType(this IPaymentType item, PaymentGroup targetGroup)
        {
            // Non-external types, or external ones that print no cheque, are allowed only in their
            // own payment group.
            if (!(item is IExternalPaymentType) || !item.PrintCheque)
            {
                return item.PaymentGroup == targetGroup;
            }

            // External cheque-printing types are judged by their fiscal group: card-like ones
            // belong to CARD, non-cash ones to NON_CASH, whatever their own group.
            switch (item.GetExternalFiscalPaymentTypeGroup())
            {
                case ExternalFiscalPaymentTypeGroup.Default:
                    return item.PaymentGroup == targetGroup;

                case ExternalFiscalPaymentTypeGroup.Card:
                    return targetGroup == PaymentGroup.CARD;

                case ExternalFiscalPaymentTypeGroup.NonCash:
                    return targetGroup == PaymentGroup.NON_CASH;

                default:
                    // Any fiscal group not listed here is treated as a programming error rather
                    // than silently disallowed.
                    throw new System.ArgumentOutOfRangeException();
            }
        }
    }
}
