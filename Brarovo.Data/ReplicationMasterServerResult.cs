/*
 * Reports an outcome as a success flag, a message and an optional Guid held in
 * RegplicationConfigId. The protected constructor leaves all three at their defaults, and the
 * setters accept any value.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("ReplicationMasterServerResult")]
    public class ReplicationMasterServerResult
    {
        /// <summary>
        /// Nullable, so a result can carry no Guid at all; nothing in the class ties a null value
        /// to Success being false.
        /// </summary>
        private Nullable<Guid> regplicationConfigId;

        private bool success;

        private string message;

        protected ReplicationMasterServerResult()
        {
        }

        public ReplicationMasterServerResult(Nullable<Guid> regplicationConfigId, bool success, string message)
        {
            this.regplicationConfigId = regplicationConfigId;
            this.success = success;
            this.message = message;
        }

        public Nullable<Guid> RegplicationConfigId {
            get { return regplicationConfigId; }
            set { regplicationConfigId = value; }
        }

        public bool Success {
            get { return success; }
            set { success = value; }
        }

        public string Message {
            get { return message; }
            set { message = value; }
        }
    }
}
