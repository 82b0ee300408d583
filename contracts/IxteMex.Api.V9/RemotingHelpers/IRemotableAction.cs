namespace IxteMex.Api.RemotingHelpers
{
    public interface IRemotableAction<T>
    {
        void Invoke(T arg);
    }
}
