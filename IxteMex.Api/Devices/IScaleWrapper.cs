using Brarovo.Data;

namespace IxteMex.Api.Devices
{
    /// <summary>
    /// Обёртка для весов плагина: взвешивание и PLU-файл.
    /// </summary>
    internal interface IScaleWrapper : IDeviceWrapper
    {
        ScaleWeightResult MeasureWeight();

        /// <summary>Empties the scale's PLU file; true when the plug-in reports success.</summary>
        bool ClearPlu();

        SendPluResult SendPlu(SendPluTask task);
    }
}
