namespace IxteMex.Api.RemotingHelpers
{
    public enum RemotableCashRegisterFactory
    {
        FactoryCode,
    }
}
