using System;

namespace IxteMex.Api.Data.Device.Settings
{
    [Serializable]
    public class Ffd12ChequeSaleData
    {
        public string MarkingCode { get; set; }
        public bool IsFractionalAmount { get; set; }
    }
}
