namespace IxteMex.Api.Data.Payments
{
    public class BraratroCard51PaymentItemAdditionalData
    {
        public object Credential { get; set; }

        public object SearchScope { get; set; }
    }
}
