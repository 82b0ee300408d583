/*
 * Base class that adds a sync revision and a last-changed terminal id to a front entity. Their
 * setters are internal, so only this assembly can assign them, for example Reserve's constructor.
 */
using System;

namespace Brarovo.CashServer.Data.Entities
{
    public abstract class SynchronizedFrontEntity : FrontEntity, Services.Data.ISynchronizedFrontEntity
    {
        private int syncRevision;
        public int SyncRevision
        {
            get { return syncRevision; }
            internal set { syncRevision = value; }
        }

        private Guid lastChangedTerminalId;
        public Guid LastChangedTerminalId
        {
            get { return lastChangedTerminalId; }
            internal set { lastChangedTerminalId = value; }
        }

        protected SynchronizedFrontEntity()
        {
        }

        protected SynchronizedFrontEntity(Guid id) : base(id)
        {
        }
    }
}
