using System;
using System.Collections.Generic;

using Brarovo.CashServer.Data.Documents;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Documents;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.EntityBuilders.Documents
{
	internal sealed class DocumentItemBuilder : IDocumentItemBuilder
	{
		#region Fields

		private readonly Guid id;

		private readonly IProduct dish;

		private readonly IStore sourceStore;

		private readonly IStore destinationStore;

		private readonly IMeasuringUnit fixedMeasuringUnit;

		private IRestaurantSection cookingPlace;

		private decimal amount;

		private IProductSize productSize;

		private readonly NotifyChangesList<IDocumentItemContainer> containers;

		private IDocumentItem documentItem;

		/// <summary>
		/// Upper limit enforced by CheckAmount on the Amount setter.
		/// </summary>
		private const decimal MaxItemAmount = 100000000;

		#endregion

		#region IDataEntity

		public Guid Id => id;

		#endregion

		#region IDocumentItemEntity

		public IProduct Dish => dish;

		public IStore SourceStore => sourceStore;

		public IStore DestinationStore => destinationStore;

		public IMeasuringUnit FixedMeasuringUnit => fixedMeasuringUnit;

		public IRestaurantSection CookingPlace
		{
			get { return cookingPlace; }
			set
			{
				if(cookingPlace != value)
				{
					cookingPlace = value;
					Invalidate();
				}
			}
		}

		public decimal Amount
		{
			get { return amount; }
			set
			{
                // Runs before the equality test, so assigning an unchanged value that is over the
                // limit still throws.
                CheckAmount(value);
				if(amount != value)
				{
					amount = value;
					Invalidate();
				}
			}
		}

		private static void CheckAmount(decimal value)
		{
			// Only the upper bound is enforced: 100000000 is accepted, 100000000.01 throws, and
			// zero or negative amounts pass.
			if(value > MaxItemAmount)
				throw new ArgumentOutOfRangeException("value", value, $"Item amount cannot be greater than {MaxItemAmount}.");
		}

		public IProductSize ProductSize
		{
			get { return productSize; }
			set
			{
				if(productSize != value)
				{
					productSize = value;
					Invalidate();
				}
			}
		}

		#endregion

		#region IDocumentItem

		public IList<IDocumentItemContainer> Containers => containers;

		IReadOnlyList<IDocumentItemContainer> IDocumentItem.Containers => containers;

		#endregion

		#region Constructors

		public DocumentItemBuilder(Guid id, IProduct dish,  IStore sourceStore, IStore destinationStore,
			IMeasuringUnit fixedMeasuringUnit)
		{
			if(dish == null)
				throw new ArgumentNullException("dish");

			this.id = id;

			this.dish = dish;

			this.sourceStore = sourceStore;
			this.destinationStore = destinationStore;

			this.fixedMeasuringUnit = fixedMeasuringUnit;

			containers = new NotifyChangesList<IDocumentItemContainer>(this, false);
		}

		public DocumentItemBuilder(IDocumentItem documentItem)
		{
			if(documentItem == null)
				throw new ArgumentNullException("documentItem");

			if(!(documentItem is IEntityBuilder))
				this.documentItem = documentItem;

			id = documentItem.Id;

			cookingPlace = documentItem.CookingPlace;
			// Amount is copied without CheckAmount, so values above the limit are not rejected
			// here.
			amount = documentItem.Amount;
			dish = documentItem.Dish;
			productSize = documentItem.ProductSize;
			sourceStore = documentItem.SourceStore;
			destinationStore = documentItem.DestinationStore;
			fixedMeasuringUnit = documentItem.FixedMeasuringUnit;

			containers = new NotifyChangesList<IDocumentItemContainer>(this, documentItem.Containers, false);
		}

		#endregion

		#region IEntityBuilder

		public IEntityBuilder Parent { get; set; }

		public void Invalidate()
		{
			documentItem = null;

			if(Parent != null)
				Parent.Invalidate();
		}

		public IDocumentItem ToDocumentItem()
		{
			// Builds and stores the item on first use after construction or Invalidate; later
			// calls return the same instance.
			return documentItem ??
			       (documentItem = new DocumentItem(Id, CookingPlace, Amount, Dish, ProductSize, Containers,
				       SourceStore, DestinationStore, FixedMeasuringUnit));
		}

		#endregion
	}
}
