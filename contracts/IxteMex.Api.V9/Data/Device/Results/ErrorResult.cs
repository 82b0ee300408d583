namespace IxteMex.Api.Data.Device.Results
{
    public class ErrorResult
    {
        public ErrorResult()
        {
        }

        public ErrorResult(string details)
        {
            Details = details;
        }

        public string Message { get; set; }

        public string Details { get; set; }

        public bool Success { get; set; }
    }
}
