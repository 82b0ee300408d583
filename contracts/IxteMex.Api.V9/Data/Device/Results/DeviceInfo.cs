using System.Collections.Generic;
using IxteMex.Api.Data.Device.Tasks;

namespace IxteMex.Api.Data.Device.Results
{
    public class DeviceInfo
    {
        public IReadOnlyCollection<SupportedCommand> Settings { get; set; }

        public string Comment { get; set; }

        public State State { get; set; }
    }
}
