using IxteMex.Api.Data.Device.Results;

namespace IxteMex.Api.Devices
{
    public interface IScale : IDevice
    {
        ScaleWeightResult MeasureWeight();
    }
}
