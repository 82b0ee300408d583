extern alias IxteMexApiV8;
using System;
using IxteMexApiV8::IxteMex.Api.Data.Brd;
using IxteMexApiV8::IxteMex.Api.Data.Screens;

namespace IxteMex.Api.V8.Data.Screens
{
    /// <summary>Экран редактирования резерва (банкета) with its reserve.</summary>
    [Serializable]
    internal sealed class ReserveEditScreen : IScreen
    {
        public IReserve Reserve { get; set; }
    }
}
