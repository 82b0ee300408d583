namespace IxteMex.Api.Data.Device
{
    public class CashRegisterChequeExtensions
    {
    }
}
