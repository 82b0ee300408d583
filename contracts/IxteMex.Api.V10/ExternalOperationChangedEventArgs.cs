using System;

namespace IxteMex.Api
{
    [Serializable]
    public class ExternalOperationChangedEventArgs
    {
    }
}
