/*
 * Limits exchanges with a sliding time window. RecordExchange queues the current time and
 * CanExchange counts the recent entries against the limit, both under one lock. Checking records
 * nothing, so callers must call RecordExchange themselves.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Src;

namespace Brarovo.CashServer.Services.FrontUpdate
{
    internal sealed class ExchangeThrottler
    {
        private readonly int maxImmediateExchanges;
        private readonly TimeSpan syncInterval;
        private readonly object latestExchangesSyncObj = new object();
        private readonly Queue<TimeStamp> latestExchanges = new Queue<TimeStamp>();

        public ExchangeThrottler(int maxImmediateExchanges, TimeSpan syncInterval)
        {
            this.maxImmediateExchanges = maxImmediateExchanges;
            this.syncInterval = syncInterval;
        }

        public void RecordExchange()
        {
            lock (latestExchangesSyncObj)
            {
                var now = TimeStamp.Now();
                latestExchanges.Enqueue(now);
                CleanUp(now);
            }
        }

        public bool CanExchange()
        {
            lock (latestExchangesSyncObj)
            {
                var now = TimeStamp.Now();
                CleanUp(now);
                // For example, with a limit of 3, a 10s interval and exchanges at 0s, 2s and 5s, a
                // check at 8s finds 3 entries and returns false. At 10.5s the 0s entry is pruned
                // and it returns true.
                return latestExchanges.Count < maxImmediateExchanges;
            }
        }

        private void CleanUp(TimeStamp cleanupTime)
        {
            // An entry exactly one interval old is kept. Pruning stops at the first entry still
            // inside the window.
            while (latestExchanges.Count > 0 && cleanupTime - latestExchanges.Peek() > syncInterval)
                latestExchanges.Dequeue();
        }
    }
}
