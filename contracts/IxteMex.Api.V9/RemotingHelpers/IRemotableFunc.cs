namespace IxteMex.Api.RemotingHelpers
{
    public interface IRemotableFunc<T>
    {
    }
}
