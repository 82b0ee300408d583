namespace IxteMex.Api.RemotingHelpers
{
    public interface IRemotableChequeTaskProcessor
    {
    }
}
