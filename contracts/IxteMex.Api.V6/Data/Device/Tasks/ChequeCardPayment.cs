using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    /// <summary>
    /// A card payment of a cheque task.
    /// </summary>
    [Serializable]
    public class ChequeCardPayment
    {
        public ChequeCardPayment(string name, decimal sum, string paymentRegisterId, bool isDefaultNonCash, string comment)
        {
            Name = name;
            Sum = sum;
            PaymentRegisterId = paymentRegisterId;
            IsDefaultNonCash = isDefaultNonCash;
            Comment = comment;
        }

        public string Name { get; private set; }

        public decimal Sum { get; private set; }

        public string PaymentRegisterId { get; private set; }

        public bool IsDefaultNonCash { get; private set; }

        public string Comment { get; private set; }
    }
}
