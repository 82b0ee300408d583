using System;

namespace IxteMex.Api.Data.Screens
{
    /// <summary>
    /// A screen the API does not describe.
    /// </summary>
    [Serializable]
    public sealed class UnknownScreen : IScreen
    {
    }
}
