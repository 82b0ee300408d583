namespace IxteMex.Api.RemotingHelpers
{
    public interface IRemotableDeviceFactory
    {
        string FactoryCode { get; }
        string Description { get; }
    }
}
