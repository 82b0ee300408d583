extern alias IxteMexApiV9;
using System;
using CashServerPaymentTypeGroup = Brarovo.CashServer.Services.Data.Payment.ExternalFiscalPaymentTypeGroup;
using ApiPaymentTypeGroup = IxteMexApiV9::IxteMex.Api.Data.Payments.FiscalPaymentTypeGroup;

namespace IxteMex.Api.V9.Extensions
{
    /// <summary>
    ///     Методы расширения для конвертации <see cref="ApiPaymentTypeGroup"/> в соответствующие сущности серверного уровня.
    /// </summary>
    internal static class ExternalFiscalPaymentTypeExtensions
    {
        /// <summary>
        /// Преобразовывает значение типа платежа <paramref name="paymentTypeGroup"/> в аналогичную сущность из Server.
        /// </summary>
        /// <param name="paymentTypeGroup">Тип платежа из API.</param>
        /// <returns>Тип платежа из Server, соответствующий <paramref name="paymentTypeGroup"/>.</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">
        ///     <paramref name="paymentTypeGroup"/> не является допустимым значением.
        /// </exception>
        public static CashServerPaymentTypeGroup ToBrarovoType(this ApiPaymentTypeGroup paymentTypeGroup)
        {
            // The API enum is an open integer type, so a value cast from an unknown number reaches
            // the default branch and throws ArgumentOutOfRangeException.
            switch (paymentTypeGroup)
            {
                case ApiPaymentTypeGroup.Other:
                    return CashServerPaymentTypeGroup.OTHER;
                case ApiPaymentTypeGroup.Cash:
                    return CashServerPaymentTypeGroup.Cash;
                case ApiPaymentTypeGroup.Card:
                    return CashServerPaymentTypeGroup.Card;
                default:
                    throw new ArgumentOutOfRangeException(nameof(paymentTypeGroup), paymentTypeGroup, null);
            }
        }
    }
}
