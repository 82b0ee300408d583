namespace IxteMex.Api.Data.Device.Results
{
    public class FiscalModuleErrorInfo
    {
        public string Code { get; set; }

        public string Message { get; set; }
    }
}
