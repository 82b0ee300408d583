namespace IxteMex.Api.Data.Device.Results
{
    public class ErrorResult
    {
        public ErrorResult()
        {
        }

        public ErrorResult(object details)
        {
            Details = details;
        }

        public string Message { get; set; }

        public object Details { get; set; }

        public bool Success { get; set; }
    }
}
