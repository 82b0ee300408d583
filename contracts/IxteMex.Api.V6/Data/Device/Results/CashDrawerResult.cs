using System;

namespace IxteMex.Api.Data.Device.Results
{
    /// <summary>
    /// The result of a cash drawer operation.
    /// </summary>
    [Serializable]
    public class CashDrawerResult
    {
    }
}
