using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    /// <summary>
    /// The Kazakh fiscal data of a sale line.
    /// </summary>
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
