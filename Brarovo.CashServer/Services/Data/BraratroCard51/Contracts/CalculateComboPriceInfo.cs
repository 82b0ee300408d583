/*
 * Result of a combo price calculation: the price plus the ids of groups that were filled
 * incorrectly.
 */
using System;
using System.Collections.Generic;

namespace Brarovo.CashServer.Services.Data.BraratroCard51.Contracts
{
    public sealed class CalculateComboPriceInfo
    {
        public CalculateComboPriceInfo(
            decimal price,
            IEnumerable<Guid> incorrectGroups)
        {
            Price = price;
            // Copies incorrectGroups into a new list, so later changes to the source don't show
            // here; a null argument throws.
            IncorrectlyFilledGroups = new List<Guid>(incorrectGroups);
        }

        public decimal Price
        {
            get;
            private set;
        }

        public List<Guid> IncorrectlyFilledGroups
        {
            get;
            private set;
        }
    }
}
