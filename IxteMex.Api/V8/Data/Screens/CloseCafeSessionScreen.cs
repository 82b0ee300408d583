extern alias IxteMexApiV8;
using System;
using IxteMexApiV8::IxteMex.Api.Data.Device;
using IxteMexApiV8::IxteMex.Api.Data.Screens;

namespace IxteMex.Api.V8.Data.Screens
{
    /// <summary>Экран закрытия кассовой смены with the cash register it is for.</summary>
    [Serializable]
    internal sealed class CloseCafeSessionScreen : IScreen
    {
        public ICashRegisterInfo CashRegister { get; set; }
    }
}
