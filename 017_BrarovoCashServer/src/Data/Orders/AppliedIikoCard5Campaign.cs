/*
 * Holds an applied campaign's ID, name and the set of order item IDs it covers, all set once in
 * the constructor and exposed read-only.
 */
namespace Brarovo.CashServer.Data.Orders
{
    using System;
    using System.Collections.Generic;

    using Brarovo.CashServer.Services.Data.Orders;
    using Brarovo.Framework.Common;

    /// <summary>
    /// Implementation of IAppliedIikoCard5Campaign interface.
    /// </summary>
    public sealed class AppliedIikoCard5Campaign : IAppliedIikoCard5Campaign
    {
        public Guid Id => id;

        public string Name => name;

        /// <summary>
        /// Returns the stored set itself, so callers can still change its contents.
        /// </summary>
        public HashSet<Guid> OrderItems => orderItems;

        /// <summary>
        /// Leaves every field at its default: an empty Guid, a null name and a null item set.
        /// </summary>
        AppliedIikoCard5Campaign()
        {
        }

        public AppliedIikoCard5Campaign(Guid id, string name, IEnumerable<Guid> orderItems)
        {
            this.id = id;
            this.name = name;
            this.orderItems = orderItems.ToHashSetImplicit();
        }

        private readonly Guid id;
        private readonly string name;
        private readonly HashSet<Guid> orderItems;
    }
}
