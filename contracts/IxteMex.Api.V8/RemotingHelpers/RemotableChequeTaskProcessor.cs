namespace IxteMex.Api.RemotingHelpers
{
    public enum RemotableChequeTaskProcessor
    {
    }
}
