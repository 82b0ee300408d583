using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Orders
{
    [Serializable]
    public class Ffd12FiscalVerificationResult
    {
        public int? LocalValidationResult { get; set; }
        public int? OnlineValidationResult { get; set; }
        public bool IsAllowed { get; set; }
        public Dictionary<string, string> Parameters { get; set; }
        public string UserMessage { get; set; }
    }
}
