namespace IxteMex.Api.RemotingHelpers
{
    public interface IRemotableIdentifierCodeHandler
    {
        string SourceKey { get; }
        string Description { get; }
    }
}
