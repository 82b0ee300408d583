namespace IxteMex.Api
{
    public interface IRemotableIdentifierCodeHandler
    {
        string SourceKey { get; }
        string Description { get; }
    }
}
