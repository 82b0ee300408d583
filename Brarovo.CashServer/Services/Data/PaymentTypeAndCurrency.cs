/*
 * An immutable pair of a payment type and an optional additional currency, compared by value. The
 * constructor requires a payment type, while Create returns null instead of throwing. Equals and
 * GetHashCode both use the two members, with a null currency contributing 0 to the hash, so the
 * pair works as a dictionary key. The == and != operators go through the static object.Equals,
 * which deals with null operands before calling the override.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Brarovo.CashServer.Services.Extensions;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Вид оплаты и валюта.
    /// </summary>
    public sealed class PaymentTypeAndCurrency : IEquatable<PaymentTypeAndCurrency>
    {
        /// <summary>
        /// Создаёт вид оплаты и валюту.
        /// </summary>
        /// <param name="paymentType">Тип оплаты.</param>
        /// <param name="additionalCurrency">Дополнительная валюта.</param>
        public PaymentTypeAndCurrency(IPaymentType paymentType, IAdditionalCurrency additionalCurrency)
        {
            // PaymentType is never null after construction. ToString and GetHashCode rely on this.
            if (paymentType == null)
                throw new ArgumentNullException("paymentType");
            PaymentType = paymentType;
            AdditionalCurrency = additionalCurrency;
        }

        /// <summary>
        /// Создаёт вид оплаты и валюту. Если <paramref name="paymentType"/> равен null, то возвращает null.
        /// </summary>
        /// <param name="paymentType">Тип оплаты.</param>
        /// <param name="additionalCurrency">Дополнительная валюта.</param>
        public static PaymentTypeAndCurrency Create(IPaymentType paymentType, IAdditionalCurrency additionalCurrency)
        {
            // Create(null, anyCurrency) returns null. A non-null type goes through the checked
            // constructor.
            return paymentType == null ? null : new PaymentTypeAndCurrency(paymentType, additionalCurrency);
        }

        public IPaymentType PaymentType { get; }

        public IAdditionalCurrency AdditionalCurrency { get; }

        public override string ToString()
        {
            // The text comes from the GetNameWithCurrency extension and receives the currency even
            // when it is null.
            return PaymentType.GetNameWithCurrency(AdditionalCurrency);
        }

        [SuppressMessage("ReSharper", "PossibleNullReferenceException")]
        public bool Equals(PaymentTypeAndCurrency other)
        {
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            // The static object.Equals treats two null currencies as equal, and a null on only one
            // side as unequal.
            return Equals(PaymentType, other.PaymentType) && Equals(AdditionalCurrency, other.AdditionalCurrency);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            return Equals(obj as PaymentTypeAndCurrency);
        }

        public override int GetHashCode()
        {
            // Only the currency needs a null guard. The type's hash is multiplied by 397 and XORed
            // with the currency's hash (or 0) to mix the two.
            return PaymentType.GetHashCode() * 397 ^ (AdditionalCurrency != null ? AdditionalCurrency.GetHashCode() : 0);
        }

        public static bool operator ==(PaymentTypeAndCurrency left, PaymentTypeAndCurrency right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(PaymentTypeAndCurrency left, PaymentTypeAndCurrency right)
        {
            return !Equals(left, right);
        }
    }
}
