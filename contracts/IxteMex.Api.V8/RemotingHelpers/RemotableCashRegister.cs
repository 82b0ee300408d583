using System;

namespace IxteMex.Api.RemotingHelpers
{
    [Serializable]
    public class RemotableCashRegister
    {
    }
}
