using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.AgentTasks
{
    /// <summary>
    /// Result of a command sent to the fiscal register (DirectIoTask): the document the register
    /// printed or returned and the named values of its answer.
    /// </summary>
    public sealed class DirectIoResult : AgentOkDeviceResult
    {
        /// <summary>
        /// Parameterless constructor for the serializer.
        /// </summary>
        [Obsolete]
        private DirectIoResult()
        {
        }

        /// <summary>
        /// The answer values are kept as ParameterExecute items, as DirectIoTask keeps its
        /// parameters; a null dictionary leaves ResultData null.
        /// </summary>
        public DirectIoResult(Guid? agentId, long localTime, string name, Guid? taskId, bool success, string message,
            bool warnings, Guid? deviceId, XElement document, IReadOnlyDictionary<string, string> resultData)
            : base(agentId, localTime, name, taskId, success, message, warnings, deviceId)
        {
            Document = document;
            ResultData = resultData?.Select(keyValuePair => new ParameterExecute(keyValuePair.Key, keyValuePair.Value)).ToList();
        }

        public XElement Document { get; private set; }

        public List<ParameterExecute> ResultData { get; private set; }
    }
}
