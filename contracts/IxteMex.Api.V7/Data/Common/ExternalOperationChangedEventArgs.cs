using System;

namespace IxteMex.Api.Data.Common
{
    /// <summary>
    /// An external operation of a plug-in was registered or unregistered.
    /// </summary>
    [Serializable]
    public sealed class ExternalOperationChangedEventArgs : EventArgs
    {
        public ExternalOperationChangedEventArgs(int pluginModuleId, string serviceName, string operationName, bool registered)
        {
            PluginModuleId = pluginModuleId;
            ServiceName = serviceName;
            OperationName = operationName;
            Registered = registered;
        }

        public int PluginModuleId { get; }

        public string ServiceName { get; }

        public string OperationName { get; }

        public bool Registered { get; }
    }
}
