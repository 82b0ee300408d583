using System;

namespace IxteMex.Api.Data.Payments
{
    /// <summary>
    /// ChequeAdditionalInfo: class of plug-in API V6.
    /// </summary>
    [Serializable]
    public sealed class ChequeAdditionalInfo
    {

    }
}
