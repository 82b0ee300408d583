using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    [Serializable]
    public class KzChequeSaleData
    {
        public KzChequeSaleData(int? unit)
        {
            Unit = unit;
        }

        public int? Unit { get; set; }
    }
}
