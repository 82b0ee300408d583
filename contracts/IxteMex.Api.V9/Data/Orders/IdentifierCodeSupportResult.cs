namespace IxteMex.Api.Data.Orders
{
    public class IdentifierCodeSupportResult
    {
        public bool IsSupported { get; set; }

        public object CodeHandlerFlags { get; set; }

        public string Message { get; set; }
    }
}
