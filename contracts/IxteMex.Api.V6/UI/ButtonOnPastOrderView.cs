using System;

namespace IxteMex.Api.UI
{
    [Serializable]
    public sealed class ButtonOnPastOrderView
    {

    }
}
