using System;

namespace IxteMex.Api.Data.Payments
{
    [Serializable]
    public sealed class ChequeAdditionalInfo
    {

    }
}
