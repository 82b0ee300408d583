using System.Collections.Generic;

namespace IxteMex.Api.Data.Orders
{
    public class CodeVerificationResult
    {
        public bool IsAllowed { get; set; }

        public Dictionary<string, string> Parameters { get; set; }

        public string UserMessage { get; set; }
    }
}
