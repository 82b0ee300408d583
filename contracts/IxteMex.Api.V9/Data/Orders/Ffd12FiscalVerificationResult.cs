namespace IxteMex.Api.Data.Orders
{
    public class Ffd12FiscalVerificationResult
    {
        public object LocalValidationResult { get; set; }

        public object OnlineValidationResult { get; set; }
    }
}
