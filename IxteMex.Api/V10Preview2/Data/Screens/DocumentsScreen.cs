extern alias IxteMexApiV10;
using System;
using IxteMexApiV10::IxteMex.Api.Data.Screens;

namespace IxteMex.Api.V10Preview2.Data.Screens
{
    /// <summary>Экран документов: the screen alone, no data (what the provider's screen notification sends).</summary>
    [Serializable]
    internal sealed class DocumentsScreen : IScreen
    {
    }
}
