/*
 * Describes a VAT invoice linked to an order: invoice and customer ids, number, document time and
 * an electronic-invoice flag, all init-only. Equality and the hash code both use all five values,
 * so two instances built from the same data can stand in for each other as dictionary keys or set
 * members.
 */
using System;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services
{
    public sealed class OrderVatInvoiceInfo : IEquatable<OrderVatInvoiceInfo>
    {
        public Guid VatInvoiceId { get; init; }

        public Guid CustomerId { get; init; }

        public string Number { get; init; }

        public DateTime DocumentTime { get; init; }

        public bool IsEInvoice { get; init; }

        private OrderVatInvoiceInfo() { }

        public OrderVatInvoiceInfo(Guid vatInvoiceId, Guid customerId, string number, DateTime documentTime, bool isEInvoice)
        {
            // Only this public constructor checks the number: it throws ArgumentNullException
            // whenever the IsNullOrWhiteSpace check on it reports true.
            if (number.IsNullOrWhiteSpace()) { throw new ArgumentNullException(nameof(number)); }
            VatInvoiceId = vatInvoiceId;
            CustomerId = customerId;
            Number = number;
            DocumentTime = documentTime;
            IsEInvoice = isEInvoice;
        }

        public bool Equals(OrderVatInvoiceInfo other)
        {
            if (other is null) { return false; }
            if (ReferenceEquals(this, other)) { return true; }
            // Number is compared ordinally and case-sensitively, and DateTime.Equals compares
            // ticks only, so two document times with equal ticks but a different Kind count as
            // equal.
            return VatInvoiceId.Equals(other.VatInvoiceId)
                && CustomerId.Equals(other.CustomerId)
                && string.Equals(Number, other.Number)
                && DocumentTime.Equals(other.DocumentTime)
                && IsEInvoice.Equals(other.IsEInvoice);
        }

        public override bool Equals(object obj)
        {
            if (obj is null) { return false; }
            if (ReferenceEquals(this, obj)) { return true; }
            return obj is OrderVatInvoiceInfo other && Equals(other);
        }

        public override int GetHashCode()
        {
                    // Folds the fields in the same order as Equals, multiplying the running value
                    // by 397 before XOR-ing in each next field's hash.
                    var hashCode = VatInvoiceId.GetHashCode();
                    hashCode = (hashCode * 397) ^ CustomerId.GetHashCode();
                    hashCode = (hashCode * 397) ^ Number.GetHashCode();
                    hashCode = (hashCode * 397) ^ DocumentTime.GetHashCode();
                    hashCode = (hashCode * 397) ^ IsEInvoice.GetHashCode();
                    return hashCode;
        }
    }
}
