using System;

namespace IxteMex.Api.House
{
    [Serializable]
    public class RemotableCashRegisterFactory
    {
    }
}
