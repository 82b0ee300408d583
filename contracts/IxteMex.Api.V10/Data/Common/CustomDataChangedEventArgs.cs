using System;

namespace IxteMex.Api.Data.Common
{
    [Serializable]
    public class CustomDataChangedEventArgs
    {
        public int PluginModuleId { get; set; }
    }
}
