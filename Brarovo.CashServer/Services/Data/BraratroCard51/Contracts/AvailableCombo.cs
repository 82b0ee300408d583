using System;
using System.Collections.Generic;
using Brarovo.Framework.Attributes.JetBrains;

namespace Brarovo.CashServer.Services.Data.BraratroCard51.Contracts
{
    /// <summary>
    /// Represents an available combo calculated for a specific order context.
    /// The mapping dictionary contains combo group ids and corresponding item ids from the order (null for free product slots).
    /// </summary>
    public sealed class AvailableCombo
    {
        /// <summary>
        /// The mapping is copied, so later changes to the caller's dictionary do not affect this
        /// combo.
        /// </summary>
        public AvailableCombo(
			Guid specificationId,
            [NotNull] Dictionary<Guid, Guid?> orderItemIds)
        {
            SpecificationId = specificationId;
			OrderItemIds = new Dictionary<Guid, Guid?>(orderItemIds);
		}

		/// <summary>
		/// Original combo ID (for PlaceCook/UpdateItems API calls).
		/// </summary>
		public Guid SpecificationId { get; private set; }

		/// <summary>
		/// Combo group ID → order item ID. Null order item ID for optional steps that were not filled.
		/// </summary>
		[ItemNotNull]
		public Dictionary<Guid, Guid?> OrderItemIds { get; private set; }

		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;

			return obj is AvailableCombo && this.Equals((AvailableCombo)obj);
		}

		/// <summary>
		/// The hash uses only the id, which fits Equals, since equal combos always share an id.
		/// </summary>
		public override int GetHashCode()
		{
			return SpecificationId.GetHashCode();
		}

		/// <summary>
		/// Two combos are equal when their ids match and both map the same groups to the same
		/// items, with null slots compared too.
		/// </summary>
		private bool Equals(AvailableCombo other)
		{
			if (other == null)
				return false;

			if (SpecificationId != other.SpecificationId)
				return false;

			if (OrderItemIds.Count != other.OrderItemIds.Count)
				return false;

			foreach (var kvp in OrderItemIds)
			{
				if (!other.OrderItemIds.TryGetValue(kvp.Key, out var otherValue) 
					|| otherValue != kvp.Value)
					return false;
			}

			return true;
		}
    }
}
