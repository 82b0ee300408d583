using System;

namespace IxteMex.Api.Data.View
{
    [Serializable]
    public class Screen
    {
    }
}
