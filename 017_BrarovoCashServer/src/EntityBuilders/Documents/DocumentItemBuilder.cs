using System;
using System.Collections;
using System.Collections.Generic;
using Brarovo.CashServer.Data.Documents;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Documents;

namespace Brarovo.CashServer.EntityBuilders.Documents
{
    public sealed class DocumentItemBuilder: IDocumentItemBuilder
    {
        private readonly Guid id;
        private readonly IProduct dish;
        private readonly IStore sourceStore;
        private readonly IStore destinationStore;
        private readonly IMeasuringUnit fixedMeasuringUnit;
        private IRestaurantSection cookingPlace;
        private decimal amount;
        private IProductSize productSize;
        private readonly IList<IDocumentItemContainer> containers;
        private IDocumentItem documentItem;

        /// <summary>
        /// Returns the same container list seen through the read-only interface; the cast makes no
        /// copy.
        /// </summary>
        IReadOnlyList<IDocumentItemContainer> IDocumentItem.Containers { get { return (IReadOnlyList<IDocumentItemContainer>)Containers; } }

        public Guid Id { get { return id; } }

        public IProduct Dish { get { return dish; } }

        public IStore SourceStore { get { return sourceStore; } }
        public IStore DestinationStore { get { return destinationStore; } }

        public IMeasuringUnit FixedMeasuringUnit { get { return fixedMeasuringUnit; } }

        public IRestaurantSection CookingPlace
        {
            get
            {
                return cookingPlace;
            }
            set
            {
                // The interface-typed == compares references, so assigning the same instance keeps
                // the cached item.
                if( cookingPlace == value )
                    return;

                cookingPlace = value;
                Invalidate();
            }
        }

        public decimal Amount
        {
            get
            {
                return amount;
            }
            set
            {
                // Validation runs before the equality check, so even an unchanged value over the
                // limit throws.
                CheckAmount( value );
                if( amount == value )
                    return;

                amount = value;
                Invalidate();
            }
        }

        private void CheckAmount( decimal value )
        {
            // Only the upper bound is checked: 100000000 is accepted and 100000000.01 throws,
            // while zero and negative amounts pass.
            if( value > 100000000 )
                throw new ArgumentOutOfRangeException( "value", value, string.Format( "Item amount cannot be greater than {0}.", 100000000 ) );
        }

        public IProductSize ProductSize
        {
            get
            {
                return productSize;
            }
            set
            {
                if( productSize == value )
                    return;

                productSize = value;
                Invalidate();
            }
        }

        public IList<IDocumentItemContainer> Containers { get { return containers; } }

        public DocumentItemBuilder( Guid id, IProduct dish, IStore sourceStore, IStore destinationStore, IMeasuringUnit fixedMeasuringUnit )
        {
            if( dish == null )
                throw new ArgumentNullException( "dish" );

            this.id = id;
            this.dish = dish;
            this.sourceStore = sourceStore;
            this.destinationStore = destinationStore;
            this.fixedMeasuringUnit = fixedMeasuringUnit;
            // Containers are held in a NotifyChangesList created with this builder.
            containers = new NotifyChangesList<IDocumentItemContainer>( this, false );
        }

        public DocumentItemBuilder( IDocumentItem documentItem )
        {
            if( documentItem == null )
                throw new ArgumentNullException( "documentItem" );
            if( !( documentItem is IEntityBuilder ) )
                this.documentItem = documentItem;

            id = documentItem.Id;
            cookingPlace = documentItem.CookingPlace;
            amount = documentItem.Amount;
            dish = documentItem.Dish;
            productSize = documentItem.ProductSize;
            sourceStore = documentItem.SourceStore;
            destinationStore = documentItem.DestinationStore;
            fixedMeasuringUnit = documentItem.FixedMeasuringUnit;
            // The container list starts from the source item's containers.
            containers = new NotifyChangesList<IDocumentItemContainer>( this, documentItem.Containers, false );
        }

        public IEntityBuilder Parent { get; set;  }

        public void Invalidate()
        {
            // Drops the cached item first, then passes the invalidation up through Parent.
            documentItem = null;

            if( Parent != null )
                Parent.Invalidate();
        }

        public IDocumentItem ToDocumentItem()
        {
            // Builds and stores the item on the first call after an invalidation; later calls
            // return the stored instance.
            return documentItem ?? (documentItem = new DocumentItem( Id, CookingPlace, Amount, Dish, ProductSize, Containers, SourceStore, DestinationStore, FixedMeasuringUnit ) );
        }
    }
}
