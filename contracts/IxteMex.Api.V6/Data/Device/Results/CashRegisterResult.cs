using System;

namespace IxteMex.Api.Data.Device.Results
{
    /// <summary>
    /// The result of a cash register operation.
    /// </summary>
    [Serializable]
    public class CashRegisterResult
    {
    }
}
