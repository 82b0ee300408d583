namespace IxteMex.Api.Data.Device.Results
{
    public class OkResult
    {
        public OkResult()
        {
        }

        public OkResult(object warnings)
        {
            Warnings = warnings;
        }

        public object Success { get; set; }

        public string Message { get; set; }

        public object Warnings { get; set; }
    }
}
