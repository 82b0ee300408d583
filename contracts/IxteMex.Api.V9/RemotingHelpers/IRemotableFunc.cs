namespace IxteMex.Api.RemotingHelpers
{
    public interface IRemotableFunc<TResult>
    {
        object Invoke { get; }
    }
}
