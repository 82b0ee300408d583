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

        public string Message { get; set; }

        public object Warnings { get; set; }

        public bool Success { get; set; }
    }
}
