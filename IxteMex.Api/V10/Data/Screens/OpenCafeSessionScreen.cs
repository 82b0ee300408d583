using System;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Screens;

namespace IxteMex.Api.V10.Data.Screens
{
    /// <summary>Экран открытия кассовой смены with the cash register it is for.</summary>
    [Serializable]
    internal sealed class OpenCafeSessionScreen : IScreen
    {
        public ICashRegisterInfo CashRegister { get; set; }
    }
}
