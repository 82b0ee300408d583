/*
 * An AgentTask subtype with no fields of its own; its public constructor passes success, id and
 * device id to the base.
 */
using Brarovo.Framework.Data;
using System;
using Guid = System.Guid;

namespace Brarovo.Data
{
    [DataClass("QueryInfoTask")]
    public class QueryInfoTask : AgentTask
    {
        protected QueryInfoTask()
        {
        }

        public QueryInfoTask(bool success, Guid? id, Guid? deviceId)
            : base(success, id, deviceId)
        {
        }
    }
}
