namespace IxteMex.Api.Data.Device.Results
{
    public class FiscalModuleWarningInfo
    {
        public string Code { get; set; }

        public string Message { get; set; }
    }
}
