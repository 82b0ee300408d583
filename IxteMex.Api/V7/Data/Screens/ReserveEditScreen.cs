extern alias IxteMexApiV7;
using System;
using IxteMexApiV7::IxteMex.Api.Data.Brd;
using IxteMexApiV7::IxteMex.Api.Data.Screens;

namespace IxteMex.Api.V7.Data.Screens
{
    /// <summary>Экран редактирования резерва (банкета) with its reserve.</summary>
    [Serializable]
    internal sealed class ReserveEditScreen : IScreen
    {
        public IReserve Reserve { get; set; }
    }
}
