using System;
using IxteMex.Api.Data.Screens;

namespace IxteMex.Api.V10.Data.Screens
{
    /// <summary>Схема зала: the screen alone, no data (what the provider's screen notification sends).</summary>
    [Serializable]
    internal sealed class SectionSchemaScreen : IScreen
    {
    }
}
