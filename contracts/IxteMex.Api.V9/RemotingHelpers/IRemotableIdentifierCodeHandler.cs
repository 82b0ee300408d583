namespace IxteMex.Api.RemotingHelpers
{
    public interface IRemotableIdentifierCodeHandler
    {
    }
}
