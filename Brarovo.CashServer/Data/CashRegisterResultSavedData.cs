/*
 * Records a session id, an array of transaction ids and a number, fixed at construction and
 * exposed only through getters. Each record built through the public constructor gets a fresh id
 * from Guid.NewGuid, so two records with equal data are still distinct entities.
 */
using System;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Data.Entities.CashServerEntities;

namespace Brarovo.CashServer.Data
{
    [FrontRootEntity(IsImmutable = true, IsUpgradable = false)]
    public sealed class CashRegisterResultSavedData : SynchronizedFrontEntity
    {
        private readonly Guid sessionId;
        private readonly Guid[] transactionsId;
        private readonly int number;

        private CashRegisterResultSavedData()
        {
        }

        private CashRegisterResultSavedData(Guid id) : base(id)
        {
        }

        public CashRegisterResultSavedData(Guid sessionId, Guid[] transactionsId, int number) : this(Guid.NewGuid())
        {
            this.sessionId = sessionId;
            // Stores the caller's array reference as passed, not a copy.
            this.transactionsId = transactionsId;
            this.number = number;
        }

        public Guid SessionId
        {
            get { return sessionId; }
        }

        public Guid[] TransactionsId
        {
            get { return transactionsId; }
        }

        public int Number
        {
            get { return number; }
        }
    }
}
