/*
 * Server response that carries an optional message id and device id, plus a helper that hands an
 * agent result to a typed callback or reports a type mismatch.
 */
using System;
using Brarovo.Data;
using Brarovo.Framework.Common;
using ServerResponse = Brarovo.CashServer.Services.Data.FrontAgentMessages.ServerResponse;

namespace Brarovo.CashServer.Services.Data.FrontAgentMessages
{
    public class AgentMessage : ServerResponse
    {
        private Guid? id;
        private Guid? deviceId;

        protected AgentMessage()
        {

        }

        public AgentMessage(bool success, Guid? id, Guid? deviceId)
            : base(success)
        {
            this.id = id;
            this.deviceId = deviceId;
        }

        public Guid? Id
        {
            get { return id; }
            set { id = value; }
        }

        public Guid? DeviceId
        {
            get { return deviceId; }
            set { deviceId = value; }
        }

        /// <summary>
        /// Casts result to T and passes it to Completed; a failed cast becomes a Failed call naming
        /// the actual result type. Because the try block also covers Completed, an
        /// InvalidCastException thrown inside the callback is reported the same way. A null result
        /// casts without error.
        /// </summary>
        public void CheckAndCall<T>(AgentOkResult result, ICallback<T> callback) where T : AgentOkResult
        {
            try
            {
                callback.Completed((T)result);
            }
            catch (InvalidCastException)
            {
                callback.Failed(new AgentErrorResult
                {
                    Message = string.Format(Brarovo.Data.Properties.Resources.AgentMessageInvalidResultTypeObtained,
                        result.GetType().Name,
                        "braratro Agent")
                });
            }
        }
    }
}
