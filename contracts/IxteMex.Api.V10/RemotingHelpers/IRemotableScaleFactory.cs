namespace IxteMex.Api.RemotingHelpers
{
    public interface IRemotableScaleFactory
    {
    }
}
