namespace IxteMex.Api.Data.Orders
{
    public class CodeVerificationResult
    {
        public bool IsAllowed { get; set; }

        public object Parameters { get; set; }

        public string UserMessage { get; set; }
    }
}
