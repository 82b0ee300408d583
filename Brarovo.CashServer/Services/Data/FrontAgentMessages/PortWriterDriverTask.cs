using System;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.FrontAgentMessages
{
    /// <summary>
    /// This carries a byte stream as a string, for a driver on the agent that writes to a port.
    /// </summary>
    public class PortWriterDriverTask : AgentTask
    {
        private string byteStream;

        public string ByteStream
        {
            get { return byteStream; }
            set { byteStream = value; }
        }

        /// <summary>
        /// False unless it is set, because the constructor never assigns it.
        /// </summary>
        private bool waitForCompletion;

        public bool WaitForCompletion
        {
            get { return waitForCompletion; }
            set { waitForCompletion = value; }
        }

        // используется для сериализации также может быть использован в сервисных провайдерах в друких проектах
        // ReSharper disable once UnusedMember.Local
        protected PortWriterDriverTask() { }

        /// <summary>
        /// Only the stream is set here; WaitForCompletion stays false until it is assigned.
        /// </summary>
        public PortWriterDriverTask(bool success, Guid? id, Guid? deviceId, string byteStream) : base(success, id, deviceId)
        {
            this.byteStream = byteStream;
        }
    }
}
