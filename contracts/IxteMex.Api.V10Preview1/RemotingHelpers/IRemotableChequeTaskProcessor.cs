namespace IxteMex.Api.RemotingHelpers
{
    public interface IRemotableChequeTaskProcessor
    {
        bool IsPrimary { get; }
    }
}
