/*
 * Init-only result of a stop-list change query: current and deleted entries keyed by
 * FrontBalancesKey, plus the revision they reach.
 */
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services.Data
{
    public class ChangedStopListItems
    {
        public IReadOnlyDictionary<FrontBalancesKey, ChangedStopListItem> CurrentStopListItems { get; init; }
        public IReadOnlyDictionary<FrontBalancesKey, ChangedStopListItem> DeletedStopListItems { get; init; }
        public int RevisionTo { get; init; }
    }
}
