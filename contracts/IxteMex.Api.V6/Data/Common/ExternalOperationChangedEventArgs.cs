using System;

namespace IxteMex.Api.Data.Common
{
    /// <summary>
    /// An external operation of a plug-in was registered or unregistered.
    /// </summary>
    [Serializable]
    public sealed class ExternalOperationChangedEventArgs
    {
        public ExternalOperationChangedEventArgs(string serviceName, string operationName, bool registered)
        {
            ServiceName = serviceName;
            OperationName = operationName;
            Registered = registered;
        }

        public string ServiceName { get; private set; }

        public string OperationName { get; private set; }

        public bool Registered { get; private set; }
    }
}
