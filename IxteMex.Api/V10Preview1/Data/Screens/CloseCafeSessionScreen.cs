extern alias IxteMexApiV10Preview1;
using System;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Screens;

namespace IxteMex.Api.V10Preview1.Data.Screens
{
    /// <summary>Экран закрытия кассовой смены with the cash register it is for.</summary>
    [Serializable]
    internal sealed class CloseCafeSessionScreen : IScreen
    {
        public ICashRegisterInfo CashRegister { get; set; }
    }
}
