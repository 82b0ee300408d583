/*
 * Immutable line of an order as carried in an event: a dish name, an amount and a cost.
 * FromComment turns a comment into such a line.
 */
using System.Diagnostics.CodeAnalysis;
using Brarovo.Framework.Attributes.JetBrains;

namespace Brarovo.CashServer.Services.Data
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public sealed class BaseOrderEntryForEvent
    {
        private readonly string dishName;
        private readonly decimal amount;
        private readonly decimal cost;

        [UsedImplicitly]
        public BaseOrderEntryForEvent(string dishName, decimal amount, decimal cost)
        {
            this.cost = cost;
            this.amount = amount;
            this.dishName = dishName;
        }

        /// <summary>
        /// The comment takes the place of the dish name, the parent's amount is reused and the cost
        /// is zero; for example, ("no onions", 2) gives an entry with amount 2 and cost 0.
        /// </summary>
        public static BaseOrderEntryForEvent FromComment(string comment, decimal parentAmount)
        {
            return new BaseOrderEntryForEvent(comment, parentAmount, 0);
        }

        [UsedImplicitly]
        public string DishName
        {
            get { return dishName; }
        }

        [UsedImplicitly]
        public decimal Amount
        {
            get { return amount; }
        }

        [UsedImplicitly]
        public decimal Cost
        {
            get { return cost; }
        }
    }
}
