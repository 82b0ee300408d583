using System;

namespace IxteMex.Api
{
    [Serializable]
    public class CustomDataChangedEventArgs
    {
        public int PluginModuleId { get; set; }
    }
}
