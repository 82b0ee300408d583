namespace IxteMex.Api.RemotingHelpers
{
    public class RemotableDeviceFactory
    {
        public string FactoryCode { get; set; }
    }
}
