/*
 * Stores one combo line of an order: its identifiers, name, amount, price, guest, rank, size and a
 * map from Guid keys to Guid values. All of these are set once by the constructor and read back
 * through properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Orders {
	/// <summary>
	/// Комбо в заказе.
	/// </summary>
	[CashServerDataClass]
	internal sealed class OrderCombo : IOrderCombo {
		private OrderCombo() { }

		public OrderCombo(Guid id, Guid sourceActionId, Guid programId, string name, int amount, decimal price, Guid guestId, int orderRank,
			Dictionary<Guid, Guid> orderRootItemsByGroups, IProductSize size) {

			// Only the dictionary is checked for null. Name and size may be null, and amount and
			// price accept any value, including zero or negatives.
			if (orderRootItemsByGroups == null) throw new ArgumentNullException(nameof(orderRootItemsByGroups));

			this.id = id;
			this.sourceActionId = sourceActionId;
			this.programId = programId;
			this.name = name;
			this.amount = amount;
			this.price = price;
			this.guestId = guestId;
			this.orderRank = orderRank;
			// ToDictionary copies the pairs into a new dictionary, so later edits to the caller's
			// dictionary are not seen here. The copy uses the default Guid comparer.
			this.orderRootItemsByGroups = orderRootItemsByGroups.ToDictionary(p => p.Key, p => p.Value);
			this.size = size;
		}

		private readonly Guid id;
		public Guid Id => id;

		private readonly Guid sourceActionId;
		public Guid SourceActionId => sourceActionId;

		private readonly Guid programId;
		public Guid ProgramId => programId;

		private readonly string name;
		public string Name => name;

		private readonly int amount;
		public int Amount => amount;

		private readonly decimal price;
		public decimal Price => price;

		private readonly Guid guestId;
		public Guid GuestId => guestId;

		private readonly int orderRank;
		public int OrderRank => orderRank;

		private readonly Dictionary<Guid, Guid> orderRootItemsByGroups;
		public Dictionary<Guid, Guid> OrderRootItemsByGroups => orderRootItemsByGroups;

		[DefaultType(typeof(ProductSize))]
		private readonly IProductSize size;
		public IProductSize Size => size;
	}
}
