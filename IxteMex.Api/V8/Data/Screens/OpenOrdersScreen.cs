extern alias IxteMexApiV8;
using System;
using IxteMexApiV8::IxteMex.Api.Data.Screens;

namespace IxteMex.Api.V8.Data.Screens
{
    /// <summary>Экран открытых заказов: the screen alone, no data (what the provider's screen notification sends).</summary>
    [Serializable]
    internal sealed class OpenOrdersScreen : IScreen
    {
    }
}
