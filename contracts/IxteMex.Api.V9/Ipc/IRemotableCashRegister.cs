namespace IxteMex.Api.Ipc
{
    public interface IRemotableCashRegister
    {
    }
}
