namespace IxteMex.Api.Data.Orders
{
    public class Ffd12FiscalVerificationResult
    {
        public int? LocalValidationResult { get; set; }

        public int? OnlineValidationResult { get; set; }
    }
}
