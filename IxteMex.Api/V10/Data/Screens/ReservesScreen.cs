using System;
using IxteMex.Api.Data.Screens;

namespace IxteMex.Api.V10.Data.Screens
{
    /// <summary>Экран резервов: the screen alone, no data (what the provider's screen notification sends).</summary>
    [Serializable]
    internal sealed class ReservesScreen : IScreen
    {
    }
}
