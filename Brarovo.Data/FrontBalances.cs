/*
 * Root persisted entity that holds stop list items keyed by FrontBalancesKey in one common
 * dictionary and, per group id, in nested dictionaries of the same shape. Neither constructor
 * creates the dictionaries, so both properties return null until a setter assigns them.
 */
using System;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using System.Collections.Generic;

namespace Brarovo.Data
{
    [DataClass("FrontBalances"), RootEntity]
    public class FrontBalances : PersistedEntity
    {
        private Dictionary<FrontBalancesKey, StopListItem> commonBalance;
        private Dictionary<Guid, Dictionary<FrontBalancesKey, StopListItem>> balancesByGroups;

        protected FrontBalances()
        {
        }

        public FrontBalances(Guid id) : base(id)
        {
        }

        public Dictionary<FrontBalancesKey, StopListItem> CommonBalance
        {
            get { return commonBalance; }
            set { commonBalance = value; }
        }

        public Dictionary<Guid, Dictionary<FrontBalancesKey, StopListItem>> BalancesByGroups
        {
            get { return balancesByGroups; }
            set { balancesByGroups = value; }
        }
    }
}
