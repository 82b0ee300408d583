using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    [Serializable]
    public class Ffd12ChequeSaleData
    {
        public string MarkingCode { get; set; }
        public bool IsFractionalAmount { get; set; }
    }
}
