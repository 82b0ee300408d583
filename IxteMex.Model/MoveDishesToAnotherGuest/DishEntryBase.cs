/*
 * Base for one movable dish row that can stand for several order items of a guest. Link appends an
 * item id and adds that item's amount to TotalAmount, and CanLink tells whether another entry
 * matches closely enough to be merged in. Subclasses supply the name, the discount flag and the
 * model they create.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.MoveDishesToAnotherGuest;

namespace IxteMex.Model.MoveDishesToAnotherGuest
{
	/// <summary>
	/// Элемент блюда для перемещения
	/// </summary>
    internal abstract class DishEntryBase : IDishEntry
    {
		private readonly List<Guid> items = new List<Guid>();
	    private readonly decimal price;
	    private readonly decimal discountPerItem;

		public IReadOnlyCollection<Guid> Items => items;
        public abstract bool HasDiscounts { get; }
		public Guid SourceGuestId { get; }
	    public Guid DishId { get; }
        public abstract string Name { get; }
        public decimal TotalAmount { get; private set; }

	    protected DishEntryBase(Guid dishId, decimal price, decimal discountPerItem, Guid guestId, decimal totalAmount = 0)
	    {
			DishId = dishId;
		    this.price = price;
		    SourceGuestId = guestId;
		    this.discountPerItem = discountPerItem;
            TotalAmount = totalAmount;
	    }

		/// <summary>
        /// Можно ли объединить с другим блюдом?
        /// </summary>
		public virtual bool CanLink(DishEntryBase other)
		{
            if (other == null)
				return false;

			// Entries merge only when dish id, price and per-item discount all match. For example,
			// two items at price 100 with no discount link, while one at 90 does not.
			return DishId == other.DishId && 
                   price == other.price &&
				   discountPerItem == other.discountPerItem;
		}

		public void Link(IRootOrderItem item)
		{
            if (item == null)
                throw new ArgumentNullException(nameof(item));

            items.Add(item.Id);
			TotalAmount += item.GetAmount();
		}

		public abstract IDishItem CreateModel(IDishListItem parent, IDishItem splitedfrom = null);
	}
}
