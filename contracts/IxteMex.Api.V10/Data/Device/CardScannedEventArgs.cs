using System;

namespace IxteMex.Api.Data.Device
{
    [Serializable]
    public class CardScannedEventArgs
    {
    }
}
