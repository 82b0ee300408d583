using IxteMex.Api.Data.Device.Results;

namespace IxteMex.Api.Devices
{
    /// <summary>
    /// A plug-in scale (V10's, without PLU calls: V9's wrapper has none to make).
    /// </summary>
    public interface IScale : IDevice
    {
        ScaleWeightResult MeasureWeight();
    }
}
