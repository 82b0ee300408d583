using System;

namespace IxteMex.Api.Modularity
{
    /// <summary>
    /// The exception a plugin host process is crashing with, as reported to the service.
    /// </summary>
    [Serializable]
    public sealed class PluginCrashInfo
    {
        public string ExceptionType { get; set; }

        public string Message { get; set; }

        public string StackTrace { get; set; }
    }
}
