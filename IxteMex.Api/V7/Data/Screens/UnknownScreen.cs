extern alias IxteMexApiV7;
using System;
using IxteMexApiV7::IxteMex.Api.Data.Screens;

namespace IxteMex.Api.V7.Data.Screens
{
    /// <summary>A screen the API does not know: the screen alone, no data (what the provider's screen notification sends).</summary>
    [Serializable]
    internal sealed class UnknownScreen : IScreen
    {
    }
}
