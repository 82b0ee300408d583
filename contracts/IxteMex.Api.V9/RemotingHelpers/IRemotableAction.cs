namespace IxteMex.Api.RemotingHelpers
{
    public interface IRemotableAction<T>
    {
        object Invoke { get; }
    }
}
