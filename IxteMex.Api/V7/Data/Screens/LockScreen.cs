extern alias IxteMexApiV7;
using System;
using IxteMexApiV7::IxteMex.Api.Data.Screens;

namespace IxteMex.Api.V7.Data.Screens
{
    /// <summary>Экран блокировки: the screen alone, no data (what the provider's screen notification sends).</summary>
    [Serializable]
    internal sealed class LockScreen : IScreen
    {
    }
}
