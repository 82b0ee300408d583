namespace IxteMex.Api.Data.Payments
{
    public class BraratroCard51PaymentItemAdditionalData
    {
        public string Credential { get; set; }

        public BraratroCard51SearchScope SearchScope { get; set; }
    }
}
