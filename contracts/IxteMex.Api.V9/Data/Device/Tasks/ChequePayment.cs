using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    public class ChequePayment
    {
        public ChequePayment(string name, decimal sum, string paymentRegisterId, bool isDefaultNonCash, string comment)
        {
            Name = name;
            Sum = sum;
            PaymentRegisterId = paymentRegisterId;
            IsDefaultNonCash = isDefaultNonCash;
            Comment = comment;
        }

        public string Name { get; set; }

        public decimal Sum { get; set; }

        public string PaymentRegisterId { get; set; }

        public bool IsDefaultNonCash { get; set; }

        public string Comment { get; set; }
    }
}
