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

        public object Success { get; set; }

        public string Message { get; set; }

        public object Details { get; set; }
    }
}
