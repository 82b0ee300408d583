/*
 * Describes one line of a stock document. It holds a product, its amount and its production
 * section, plus an optional size, optional source and destination stores, an optional fixed
 * measuring unit, and the containers involved. All state sits in readonly fields set by the public
 * constructor. That constructor checks the required references and copies the container sequence
 * into a list. The getters return the stored values as they are.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Common.Extensions;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Data;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Attributes.JetBrains;

using IDocumentItemContainer=Brarovo.CashServer.Services.Data.IDocumentItemContainer;

namespace Brarovo.CashServer.Data.Documents
{
    using DocumentItemContainers=IReadOnlyList<IDocumentItemContainer>;
    /// <summary>
    /// Позиция в истории по складу
    /// </summary>
    [CashServerDataClass]
    public sealed class DocumentItem : Entity, IDocumentItem
    {
        /// <summary>
        /// Секция на производстве
        /// </summary>
        [DefaultType(typeof(RestaurantSection))]
        private readonly IRestaurantSection cookingPlace;

        /// <summary>
        /// Количество
        /// </summary>
        private readonly decimal amount;

        /// <summary>
        /// Блюдо
        /// </summary>
        [DefaultType(typeof(Product))]
        private readonly IProduct dish;

        /// <summary>
        /// Размер порции
        /// </summary>
        [DefaultType(typeof(ProductSize))]
        private readonly IProductSize productSize;

        /// <summary>
        /// Склад-источник
        /// </summary>
        [DefaultType(typeof(Entities.CashServerEntities.Store))]
        private readonly IStore sourceStore;

        /// <summary>
        /// Склад назначения
        /// </summary>
        [DefaultType(typeof(Entities.CashServerEntities.Store))]
        private readonly IStore destinationStore;

        /// <summary>
        /// Исправленная единица изменения продукта
        /// </summary>
        [DefaultType(typeof(Entities.CashServerEntities.MeasuringUnit))]
        private readonly IMeasuringUnit fixedMeasuringUnit;

        /// <summary>
        /// Контейнеры позиции в документе
        /// из которых/ в которые происходит запись/списание/перемещение
        /// </summary>
        [DefaultCollectionItemType(typeof(DocumentItemContainer))]
        private readonly DocumentItemContainers containers = Array.Empty<IDocumentItemContainer>();
        
        /// <summary>
        /// Секция на производстве
        /// </summary>
        public IRestaurantSection CookingPlace
        {
            get { return cookingPlace; }
        }
        
        /// <summary>
        /// Количество
        /// </summary>
        public decimal Amount
        {
            // Returned as stored. The constructor accepts any decimal here, including zero and
            // negative values.
            get { return amount; }
        }
        
        /// <summary>
        /// Блюдо
        /// </summary>
        public IProduct Dish
        {
            get { return dish; }
        }
        
        /// <summary>
        /// Размер порции
        /// </summary>
        public IProductSize ProductSize
        {
            get { return productSize; }
        }
        
        /// <summary>
        /// Склад-источник
        /// </summary>
        public IStore SourceStore
        {
            get { return sourceStore; }
        }
        
        /// <summary>
        /// Склад назначения
        /// </summary>
        public IStore DestinationStore
        {
            get { return destinationStore; }
        }
        
        /// <summary>
        /// Исправленная единица изменения продукта
        /// </summary>
        public IMeasuringUnit FixedMeasuringUnit
        {
            get { return fixedMeasuringUnit; }
        }
        
        /// <summary>
        /// Связанные контейнеры
        /// </summary>
        public IReadOnlyList<IDocumentItemContainer> Containers
        {
            // Returns the list made in the public constructor. After the private constructor, it
            // returns the empty-array initializer instead.
            get { return containers; }
        }

        /// <summary>
        /// Assigns nothing, so cookingPlace and dish stay null here even though the public
        /// constructor requires them. Containers keeps its empty default.
        /// </summary>
        private DocumentItem()
        {
        }

        /// <summary>
        /// Конструктор, который дергается при десериализации XML
        /// </summary>
        public DocumentItem(Guid id, IRestaurantSection cookingPlace, decimal amount, IProduct dish, IProductSize productSize, IEnumerable<IDocumentItemContainer> containers, IStore sourceStore, IStore destinationStore, IMeasuringUnit fixedMeasuringUnit)
            : base(id)
        {
            // Only cookingPlace, dish and containers are required. productSize, sourceStore,
            // destinationStore and fixedMeasuringUnit may be null and are stored as given.
            if (cookingPlace == null)
            {
                throw new ArgumentNullException(nameof(cookingPlace));
            }
            if (dish == null)
            {
                throw new ArgumentNullException(nameof(dish));
            }
            if (containers == null)
            {
                throw new ArgumentNullException(nameof(containers));
            }
            // A single null entry rejects the whole item. For example, three containers whose
            // second one is null cause an ArgumentException that names containers.
            if (containers.Any(i => i == null))
            {
                throw new ArgumentException(@"Collection contains null elements", nameof(containers));
            }
                        
            this.cookingPlace = cookingPlace;
            this.amount = amount;
            this.dish = dish;
            this.productSize = productSize;
            // ToList copies the elements into a new list, so later changes to the caller's
            // collection are not visible through Containers.
            this.containers = containers.ToList();
            this.sourceStore = sourceStore;
            this.destinationStore = destinationStore;
            this.fixedMeasuringUnit = fixedMeasuringUnit;
        }
    }
}
