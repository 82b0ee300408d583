using System;

namespace IxteMex.Api.Data.Device.Results
{
    [Serializable]
    public class ScaleWeightResult
    {
        public decimal? Weight { get; set; }
    }
}
