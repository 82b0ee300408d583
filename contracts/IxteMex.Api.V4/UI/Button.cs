using System;

namespace IxteMex.Api.V4.UI
{
    [Serializable]
    public sealed class Button
    {

    }
}
