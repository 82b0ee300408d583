using System;

namespace IxteMex.Api.Data.Device.Results
{
    /// <summary>
    /// The weight a scale measured.
    /// </summary>
    [Serializable]
    public class ScaleWeightResult : PostResult
    {
        public decimal Weight { get; set; }
    }
}
