/*
 * Describes one combo in an order: its id, the action and program it came from, name, amount,
 * price, guest, order rank, per-group map of ids, size and whether it is an RMS combo. The public
 * constructor copies the group map and then checks that an RMS combo has no program id, while the
 * private parameterless constructor skips that check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Orders
{
    [CashServerDataClass]
	public sealed class OrderCombo : IOrderCombo
	{
		private readonly Guid id;

		public Guid Id { get { return id; } }

        private readonly Guid sourceActionId;

        public Guid SourceActionId { get { return sourceActionId; } }

        private readonly Guid programId;

        public Guid ProgramId { get { return programId; } }

		private readonly string name;

		public string Name { get { return name; } }

		private readonly int amount;

		public int Amount { get { return amount; } }

		private readonly decimal price;

		public decimal Price { get { return price; } }

        private readonly Guid guestId;

        public Guid GuestId { get { return guestId; } }

        private readonly int orderRank;

        public int OrderRank { get { return orderRank; } }

        private readonly Dictionary<ComboGroupIdAndName, Guid> orderRootItemsByGroups;

        public Dictionary<ComboGroupIdAndName, Guid> OrderRootItemsByGroups { get { return orderRootItemsByGroups; } }

		[DefaultType( typeof( ProductSize ) )]
		private readonly IProductSize size;

        public IProductSize Size { get { return size; } }

        private readonly bool isRmsCombo;

        public bool IsRmsCombo { get { return isRmsCombo; } }

        /// <summary>
        /// Leaves orderRootItemsByGroups null and every other field at its default.
        /// </summary>
        private OrderCombo()
        {
        }

        public OrderCombo(
            Guid id,
            Guid sourceActionId,
            Guid programId,
            string name,
            int amount,
            decimal price,
            Guid guestId,
            int orderRank,
            Dictionary<ComboGroupIdAndName, Guid> orderRootItemsByGroups,
            IProductSize size,
            bool isRmsCombo)
        {
            if (orderRootItemsByGroups == null)
            {
                throw new ArgumentNullException("orderRootItemsByGroups");
            }
            this.id = id;
            this.sourceActionId = sourceActionId;
            
            this.programId = programId;
            this.name = name;
            this.amount = amount;
            this.price = price;
            this.guestId = guestId;
            
            this.orderRank = orderRank;
            
            // Copies the entries into a new dictionary, so later edits to the caller's map do not
            // reach this combo; the copy uses the default key comparer for ComboGroupIdAndName.
            this.orderRootItemsByGroups = orderRootItemsByGroups.ToDictionary(p => p.Key, p=> p.Value);
            this.size = size;
            
            this.isRmsCombo = isRmsCombo;
            
            // Runs after all fields are set, because it reads IsRmsCombo and ProgramId.
            CheckInvariants();
        }

        #region Private methods

        /// <summary>
        /// For example, isRmsCombo true with any non-empty programId throws ArgumentException,
        /// while a non-RMS combo may carry any ProgramId, empty included.
        /// </summary>
        private void CheckInvariants()
        {
            if (IsRmsCombo && ProgramId != Guid.Empty)
            {
                throw new ArgumentException("RMS combo must have ProgramId == Empty.");
            }
        }

        #endregion
    }
}
