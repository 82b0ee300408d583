extern alias IxteMexApiV9;
using System;
using IxteMexApiV9::IxteMex.Api.Data.Device;
using IxteMexApiV9::IxteMex.Api.Data.Screens;

namespace IxteMex.Api.V9.Data.Screens
{
    /// <summary>Экран закрытия кассовой смены with the cash register it is for.</summary>
    [Serializable]
    internal sealed class CloseCafeSessionScreen : IScreen
    {
        public ICashRegisterInfo CashRegister { get; set; }
    }
}
