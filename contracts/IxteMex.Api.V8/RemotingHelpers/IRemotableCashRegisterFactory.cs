namespace IxteMex.Api.RemotingHelpers
{
    public interface IRemotableCashRegisterFactory : IRemotableDeviceFactory
    {
    }
}
