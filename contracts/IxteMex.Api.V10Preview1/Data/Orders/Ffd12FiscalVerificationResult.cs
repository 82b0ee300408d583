using System;

namespace IxteMex.Api.Data.Orders
{
    [Serializable]
    public class Ffd12FiscalVerificationResult : CodeVerificationResult
    {
        public int? LocalValidationResult { get; set; }
        public int? OnlineValidationResult { get; set; }
    }
}
