/*
 * Holds an applied campaign's id, name and set of order item Guids, all set once by the
 * constructor.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Data.Orders {
	internal sealed class AppliedBraratroCard5Campaign : IAppliedBraratroCard5Campaign {
		/// <summary>
		/// The ids are kept in a HashSet, so a Guid that appears more than once is stored once.
		/// </summary>
		public AppliedBraratroCard5Campaign(Guid id, string name, IEnumerable<Guid> orderItems) {
			this.id = id;
			this.name = name;
			this.orderItems = orderItems.ToHashSetImplicit();
		}

		private readonly Guid id;
		public Guid Id => id;

		private readonly string name;
		public string Name => name;

		private readonly HashSet<Guid> orderItems;
		public HashSet<Guid> OrderItems => orderItems;

		private AppliedBraratroCard5Campaign() { }
	}
}
