namespace IxteMex.Api.Data.Device.Results
{
    public class ScaleWeightResult
    {
        public object Weight { get; set; }
    }
}
