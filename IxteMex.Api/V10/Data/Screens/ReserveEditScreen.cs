using System;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Screens;

namespace IxteMex.Api.V10.Data.Screens
{
    /// <summary>Экран редактирования резерва (банкета) with its reserve.</summary>
    [Serializable]
    internal sealed class ReserveEditScreen : IScreen
    {
        public IReserve Reserve { get; set; }
    }
}
