using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Orders
{
    [Serializable]
    public class CodeVerificationResult
    {
        public bool IsAllowed { get; set; }
        public Dictionary<string, string> Parameters { get; set; }
        public string UserMessage { get; set; }
    }
}
