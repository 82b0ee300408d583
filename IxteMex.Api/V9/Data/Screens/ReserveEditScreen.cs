extern alias IxteMexApiV9;
using System;
using IxteMexApiV9::IxteMex.Api.Data.Brd;
using IxteMexApiV9::IxteMex.Api.Data.Screens;

namespace IxteMex.Api.V9.Data.Screens
{
    /// <summary>Экран редактирования резерва (банкета) with its reserve.</summary>
    [Serializable]
    internal sealed class ReserveEditScreen : IScreen
    {
        public IReserve Reserve { get; set; }
    }
}
