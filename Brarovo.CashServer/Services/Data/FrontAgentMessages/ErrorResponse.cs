namespace Brarovo.CashServer.Services.Data.FrontAgentMessages
{
    /// <summary>
    /// A response with the success flag and a text message (front copy of Brarovo.Data.ErrorResponse).
    /// </summary>
    public class ErrorResponse : ServerResponse
    {
        protected ErrorResponse()
        {
        }

        public ErrorResponse(bool success, string message)
            : base(success)
        {
            Message = message;
        }

        public string Message { get; set; }
    }
}
