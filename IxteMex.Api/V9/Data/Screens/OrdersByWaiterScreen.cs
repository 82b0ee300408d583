extern alias IxteMexApiV9;
using System;
using IxteMexApiV9::IxteMex.Api.Data.Screens;

namespace IxteMex.Api.V9.Data.Screens
{
    /// <summary>Заказы по официантам: the screen alone, no data (what the provider's screen notification sends).</summary>
    [Serializable]
    internal sealed class OrdersByWaiterScreen : IScreen
    {
    }
}
