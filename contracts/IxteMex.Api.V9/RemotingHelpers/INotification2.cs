namespace IxteMex.Api.RemotingHelpers
{
    public interface INotification<T, TResult>
    {
    }
}
