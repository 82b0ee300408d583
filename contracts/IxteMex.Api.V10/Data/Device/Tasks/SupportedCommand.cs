using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    [Serializable]
    public class SupportedCommand
    {
        public string Code { get; set; }
        public string DisplayName { get; set; }
    }
}
