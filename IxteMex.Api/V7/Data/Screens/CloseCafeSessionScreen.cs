extern alias IxteMexApiV7;
using System;
using IxteMexApiV7::IxteMex.Api.Data.Device;
using IxteMexApiV7::IxteMex.Api.Data.Screens;

namespace IxteMex.Api.V7.Data.Screens
{
    /// <summary>Экран закрытия кассовой смены with the cash register it is for.</summary>
    [Serializable]
    internal sealed class CloseCafeSessionScreen : IScreen
    {
        public ICashRegisterInfo CashRegister { get; set; }
    }
}
