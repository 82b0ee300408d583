extern alias IxteMexApiV10Preview1;
using System;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Screens;

namespace IxteMex.Api.V10Preview1.Data.Screens
{
    /// <summary>Экран редактирования резерва (банкета) with its reserve.</summary>
    [Serializable]
    internal sealed class ReserveEditScreen : IScreen
    {
        public IReserve Reserve { get; set; }
    }
}
