using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    [Serializable]
    public class SupportedCommand
    {
        public SupportedCommand(string code, string displayName)
        {
            Code = code;
            DisplayName = displayName;
        }

        public string Code { get; set; }
        public string DisplayName { get; set; }
    }
}
