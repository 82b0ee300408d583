using System;

namespace IxteMex.Api.Data.Device
{
    [Serializable]
    public sealed class CashRegisterChequeExtensions
    {

    }
}
