namespace IxteMex.Api.Data.Orders
{
    public class PastOrderPayment
    {
        public bool IsPrepay { get; set; }

        public bool IsDonation { get; set; }

        public decimal Sum { get; set; }

        public object PaymentType { get; set; }
    }
}
