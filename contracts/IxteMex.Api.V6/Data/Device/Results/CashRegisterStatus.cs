using System;

namespace IxteMex.Api.Data.Device.Results
{
    /// <summary>
    /// The status fields a cash register reports.
    /// </summary>
    [Serializable]
    public class CashRegisterStatus
    {
    }
}
