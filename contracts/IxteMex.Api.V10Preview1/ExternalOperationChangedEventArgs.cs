using System;

namespace IxteMex.Api
{
    [Serializable]
    public class ExternalOperationChangedEventArgs
    {
        public ExternalOperationChangedEventArgs(int pluginModuleId, string serviceName, string operationName, bool registered)
        {
            PluginModuleId = pluginModuleId;
            ServiceName = serviceName;
            OperationName = operationName;
            Registered = registered;
        }

        public int PluginModuleId { get; set; }
        public string ServiceName { get; set; }
        public string OperationName { get; set; }
        public bool Registered { get; set; }
    }
}
