using System;

namespace IxteMex.Api.Data.Device.Settings
{
    /// <summary>
    /// The settings a cash register is created with.
    /// </summary>
    [Serializable]
    public class CashRegisterSettings
    {
    }
}
