namespace IxteMex.Api.Data.Orders
{
    public class Ffd12FiscalVerificationResult : CodeVerificationResult
    {
        public int? LocalValidationResult { get; set; }

        public int? OnlineValidationResult { get; set; }
    }
}
