extern alias IxteMexApiV10Preview1;
using System;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Screens;

namespace IxteMex.Api.V10Preview1.Data.Screens
{
    /// <summary>Экран резервов: the screen alone, no data (what the provider's screen notification sends).</summary>
    [Serializable]
    internal sealed class ReservesScreen : IScreen
    {
    }
}
