namespace IxteMex.Api.RemotingHelpers
{
    public interface INotification<T1, T2>
    {
    }
}
