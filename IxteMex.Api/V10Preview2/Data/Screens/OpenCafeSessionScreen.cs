extern alias IxteMexApiV10;
using System;
using IxteMexApiV10::IxteMex.Api.Data.Device;
using IxteMexApiV10::IxteMex.Api.Data.Screens;

namespace IxteMex.Api.V10Preview2.Data.Screens
{
    /// <summary>Экран открытия кассовой смены with the cash register it is for.</summary>
    [Serializable]
    internal sealed class OpenCafeSessionScreen : IScreen
    {
        public ICashRegisterInfo CashRegister { get; set; }
    }
}
