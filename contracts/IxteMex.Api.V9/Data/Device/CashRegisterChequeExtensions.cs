namespace IxteMex.Api.Data.Device
{
    public static class CashRegisterChequeExtensions
    {
    }
}
