namespace IxteMex.Api.RemotingHelpers
{
    public class RemotableChequeTaskProcessor
    {
    }
}
