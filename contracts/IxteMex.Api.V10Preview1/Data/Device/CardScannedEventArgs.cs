using System;

namespace IxteMex.Api.Data.Device
{
    [Serializable]
    public class CardScannedEventArgs
    {
        public CardScannedEventArgs(string data, CardScanDeviceType deviceType)
        {
            Data = data;
            DeviceType = deviceType;
        }

        public string Data { get; }
        public CardScanDeviceType DeviceType { get; }
    }
}
