using System;

namespace IxteMex.Api.Data.Orders
{
    [Serializable]
    public class IdentifierCodeSupportResult
    {
        public bool IsSupported { get; set; }
        public IdentifierCodeHandlerFlags CodeHandlerFlags { get; set; }
        public string Message { get; set; }
    }
}
