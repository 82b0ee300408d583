/*
 * Exposes the agent over IPC with XML strings: it turns the incoming XML into an AgentMessage,
 * hands it to the agent wrapper, waits for the callback and returns the result as XML.
 */
using System;
using System.Threading;
using IpcServiceFramework.Interfaces;
using Brarovo.CashServer.Agent;
using Brarovo.Data;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services
{
    internal sealed class FrontAgentService : ServiceBase, IFrontAgentService, IHostedRemoteService, IIpcService
    {
        private readonly ISerializationService serializationService;
        private readonly IAgentWrapper agentWrapper;

        public FrontAgentService(ISerializationService serializationService, IAgentWrapper agentWrapper, IServiceProvider serviceProvider) : base(serviceProvider, null)
        {
            this.serializationService = serializationService;
            this.agentWrapper = agentWrapper;
        }

        /// <summary>
        /// Callers send and receive XML, and serializationService converts it in both directions.
        /// </summary>
        public string PutTask(string strTask)
        {
            var task = serializationService.FromXml<AgentMessage>(strTask);
            var result = PutTask(task);
            return serializationService.ToXml(result);
        }

        /// <summary>
        /// Turns the callback-based PutTaskInternal into a blocking call by waiting on an
        /// AutoResetEvent.
        /// </summary>
        private AgentPostResult PutTask(AgentMessage task)
        {
            using (var requestCompleted = new AutoResetEvent(false))
            {
                AgentPostResult result = null;
                ((AgentWrapper)(object)agentWrapper).PutTaskInternal(task, agentResult =>
                {
                    // The result must be stored before Set, because Set releases the waiting
                    // thread.
                    result = agentResult;
                    requestCompleted.Set();
                });
                // Waits until the callback has signalled; result is read only after that.
                requestCompleted.WaitOne();

                return result;
            }
        }
    }
}
