/*
 * Root entity that ties a list of cheque tasks to an order. Each instance gets a new random ID
 * when it is built from an order ID and its tasks.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data
{
    [FrontRootEntity]
    public sealed class ProblemChequeTasks : FrontEntity
    {
        private Guid orderId;

        /// <summary>
        /// The list instance never changes: the constructor puts the tasks into it instead of
        /// replacing it, and Tasks hands out this same list.
        /// </summary>
        private readonly ICloneableList<ChequeTask> tasks = new CloneSafeSynchronizedList<ChequeTask>();

        private ProblemChequeTasks()
        {
        }

        private ProblemChequeTasks(Guid id) : base(id)
        {
        }

        public ProblemChequeTasks(Guid orderId, IEnumerable<ChequeTask> tasks) : this(Guid.NewGuid())
        {
            this.orderId = orderId;
            // The incoming sequence is applied to the entity's own list through
            // CollectionHelper.Set; the list passed in is not stored.
            CollectionHelper.Set(this.tasks, tasks);
        }

        public Guid OrderId
        {
            get { return orderId; }
        }

        /// <summary>
        /// The live list is returned, so changes through it change the entity.
        /// </summary>
        public IList<ChequeTask> Tasks
        {
            get { return tasks; }
        }
    }
}
