using System;

namespace IxteMex.Api.V4.Data.Screens
{
    /// <summary>
    /// A screen the API does not describe.
    /// </summary>
    [Serializable]
    public sealed class UnknownScreen : IScreen
    {
    }
}
