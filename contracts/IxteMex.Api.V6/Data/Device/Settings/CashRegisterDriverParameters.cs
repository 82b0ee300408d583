using System;

namespace IxteMex.Api.Data.Device.Settings
{
    /// <summary>
    /// The driver parameters a cash register reports.
    /// </summary>
    [Serializable]
    public class CashRegisterDriverParameters
    {
    }
}
