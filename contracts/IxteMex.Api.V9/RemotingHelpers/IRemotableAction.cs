namespace IxteMex.Api.RemotingHelpers
{
    public interface IRemotableAction<T>
    {
    }
}
