/*
 * Pair of sync revisions in which the existing revision can never exceed the maximum known one.
 * For example, (5, 5) is accepted and (5, 6) throws ArgumentOutOfRangeException. The default
 * struct value, with both revisions at 0, also keeps this rule.
 */
using System;

namespace Brarovo.CashServer.Services.Data
{
    public struct CommonEntitiesSyncRevisions
    {
        private readonly int maxKnownRevision;
        private readonly int existingRevision;

        public CommonEntitiesSyncRevisions(int maxKnownRevision, int existingRevision)
        {
            if (existingRevision > maxKnownRevision)
                throw new ArgumentOutOfRangeException("existingRevision", existingRevision, string.Format("Existing revision must be less than or equal to max known revision ({0})", maxKnownRevision));
            this.maxKnownRevision = maxKnownRevision;
            this.existingRevision = existingRevision;
        }

        public int MaxKnownRevision
        {
            get { return maxKnownRevision; }
        }

        public int ExistingRevision
        {
            get { return existingRevision; }
        }
    }
}
