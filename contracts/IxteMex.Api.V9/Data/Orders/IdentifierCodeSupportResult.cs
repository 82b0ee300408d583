namespace IxteMex.Api.Data.Orders
{
    public class IdentifierCodeSupportResult
    {
        public bool IsSupported { get; set; }

        public string Message { get; set; }

        public IdentifierCodeHandlerFlags CodeHandlerFlags { get; set; }
    }
}
