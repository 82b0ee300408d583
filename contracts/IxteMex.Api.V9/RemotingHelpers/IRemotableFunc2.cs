namespace IxteMex.Api.RemotingHelpers
{
    public interface IRemotableFunc<T, TResult>
    {
        TResult Invoke(T arg);
    }
}
