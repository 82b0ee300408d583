namespace IxteMex.Api.RemotingHelpers
{
    public class RemotableCashRegisterFactory
    {
    }
}
