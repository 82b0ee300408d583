namespace IxteMex.Api.RemotingHelpers
{
    public interface IRemotableCashRegisterFactory
    {
        string FactoryCode { get; }
    }
}
