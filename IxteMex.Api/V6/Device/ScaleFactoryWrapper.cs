extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.Devices;

namespace IxteMex.Api.V6.Device
{
    /// <summary>
    /// Registers a plugin scale factory under its code name and default settings (as V7's, through
    /// DeviceFactoryWrapper). V6's contract IScaleFactory makes no scale (it has no Create and V6
    /// has no IScale), so this wrapper is not an IScaleFactoryWrapper: the host lists the factory
    /// and reports its devices as unknown.
    /// </summary>
    internal sealed class ScaleFactoryWrapper : DeviceFactoryWrapper
    {
        public ScaleFactoryWrapper(IScaleFactory scaleFactory) : base(scaleFactory)
        {
        }
    }
}
