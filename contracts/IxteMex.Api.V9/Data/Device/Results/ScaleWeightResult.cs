namespace IxteMex.Api.Data.Device.Results
{
    public class ScaleWeightResult
    {
        public decimal? Weight { get; set; }
    }
}
