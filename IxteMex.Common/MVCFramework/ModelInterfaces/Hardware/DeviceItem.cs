using System;
using Brarovo.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Hardware
{
    /// <summary>
    /// A device as one entry of a model list; the entry shows its title, or the device name when
    /// it has none.
    /// </summary>
    public sealed class DeviceItem
    {
        private readonly string title;

        public DeviceItem(AgentDevice device, string title = null)
        {
            Device = device ?? throw new ArgumentNullException(nameof(device));
            this.title = title;
        }

        public AgentDevice Device { get; }

        public override string ToString() => title ?? Device.ToString();
    }
}
