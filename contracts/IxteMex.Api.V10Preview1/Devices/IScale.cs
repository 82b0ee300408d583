using IxteMex.Api.Data.Device.Results;
using IxteMex.Api.Data.Device.Tasks;

namespace IxteMex.Api.Devices
{
    /// <summary>
    /// A plug-in scale: weighing and its PLU (product) file.
    /// </summary>
    public interface IScale : IDevice
    {
        ScaleWeightResult MeasureWeight();

        /// <summary>Empties the scale's PLU file.</summary>
        OkResult ClearPlu();

        /// <summary>Uploads the items to the scale's PLU file.</summary>
        SendPluResult SendPlu(SendPluTask task);
    }
}
