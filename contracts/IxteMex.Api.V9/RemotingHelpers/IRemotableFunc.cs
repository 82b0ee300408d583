namespace IxteMex.Api.RemotingHelpers
{
    public interface IRemotableFunc<TResult>
    {
        TResult Invoke();
    }
}
