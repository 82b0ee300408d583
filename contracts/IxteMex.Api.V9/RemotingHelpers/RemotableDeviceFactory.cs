namespace IxteMex.Api.RemotingHelpers
{
    public class RemotableDeviceFactory
    {
    }
}
