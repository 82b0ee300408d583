/*
 * Holds a stock document as a front entity whose state is fixed at construction. The public
 * constructor validates its inputs, copies the items into a list and fills readonly fields, which
 * the getters expose unchanged. The instance serves as its own synchronized lockable and its own
 * friendly lockable. Its lock-service messages use the order texts from LockServiceLocalResources.
 * Any change goes through a DocumentBuilder created over this instance, not through the fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Common.Extensions;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.EntityBuilders.Documents;
using IxteMex.Localization.Resources;

using Brarovo.Framework.Attributes;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.CashServer.Services.Data;
using IDocumentItem=Brarovo.CashServer.Services.Data.Orders.IDocumentItem;

namespace Brarovo.CashServer.Data.Documents
{
    /// <summary>
    /// Информация о документе
    /// </summary>
    [FrontRootEntity(IsImmutable = true, IsUpgradable = true)]
    public sealed class Document : SynchronizedFrontEntity, Services.Data.LockInfo.IFriendlyLockable, IDocumentEntity, IDocument
    {
        /// <summary>
        /// Номер
        /// </summary>
        private readonly int number;

        /// <summary>
        /// Секция ресторана
        /// </summary>
        [DefaultType(typeof(RestaurantSection))]
        private readonly IRestaurantSection restaurantSection;

        /// <summary>
        /// Отправлен ли на сервер
        /// </summary>
        private readonly bool isSentToServer;

        /// <summary>
        /// Склад назначения
        /// </summary>
        [DefaultType(typeof(Entities.CashServerEntities.Store))]
        private readonly IStore destinationStore;

        /// <summary>
        /// Покупатель
        /// </summary>
        [DefaultType(typeof(User))]
        private readonly IUser destinationCustomer;

        /// <summary>
        /// Склад-источник
        /// </summary>
        [DefaultType(typeof(Entities.CashServerEntities.Store))]
        private readonly IStore sourceStore;

        /// <summary>
        /// Контрагент
        /// </summary>
        [DefaultType(typeof(User))]
        private readonly IUser counteragent;

        /// <summary>
        /// Тип документа
        /// </summary>
        private readonly DocumentType documentType;

        /// <summary>
        /// Настройка
        /// </summary>
        private readonly IDocumentTypeSettings settings;

        /// <summary>
        /// Связанный тип платежа
        /// </summary>
        [DefaultType(typeof(PaymentSystem.ConfigurablePaymentType))]
        private readonly IConfigurablePaymentType type;

        /// <summary>
        /// Время создания документа
        /// </summary>
        private readonly DateTime savedTime;

        /// <summary>
        /// Автор 
        /// </summary>
        [DefaultType(typeof(User))]
        private readonly IUser author;

        /// <summary>
        /// Комментарий
        /// </summary>
        private readonly string comment;

        /// <summary>
        /// Автор документа
        /// </summary>
        [DefaultType(typeof(User))]
        private readonly IUser authorizedBy;

        /// <summary>
        /// Позиции в документе
        /// </summary>
        [DefaultCollectionItemType(typeof(DocumentItem))]
        private readonly IReadOnlyList<IDocumentItem> items = Array.Empty<IDocumentItem>();

        /// <summary>
        /// This is an explicit interface implementation, so it is reachable only through an
        /// IDocumentEntity reference. Each call returns a new DocumentBuilder over this document.
        /// </summary>
        IDocumentBuilder IDocumentEntity.CreateBuilder()
        {
            return new EntityBuilders.Documents.DocumentBuilder(this);
        }

        /// <summary>
        /// Returns this instance, typed as ISynchronizedFrontEntity, which it already is through
        /// SynchronizedFrontEntity.
        /// </summary>
        public ISynchronizedFrontEntity AsSynchronizedLockable()
        {
            return this;
        }

        /// <summary>
        /// Returns this, so the lock handling can reach the message methods below.
        /// FrontDeliverySettings, by contrast, returns null here.
        /// </summary>
        public Services.Data.LockInfo.IFriendlyLockable AsFriendlyLockable()
        {
            return this;
        }

        public string GetAlreadyLockedMessage(string terminalName, string userName)
        {
            // A non-empty userName picks OrderLockedOnTerminalByUser, formatted with terminalName
            // and then userName. A null or empty userName picks OrderLockedOnTerminal, formatted
            // with terminalName alone. For example, terminalName "Bar" with userName "cashier"
            // gives the by-user text.
            if (!string.IsNullOrEmpty(userName))
            {
                return string.Format(LockServiceLocalResources.OrderLockedOnTerminalByUser, terminalName, userName);
            }
            return string.Format(LockServiceLocalResources.OrderLockedOnTerminal, terminalName);
        }

        public string GetTooSmallRevisionMessage()
        {
            // Returns the resource text unformatted. This method and the two after it take no
            // arguments and differ only in which Order resource they return.
            return LockServiceLocalResources.OrderRevisionIsTooSmall;
        }

        public string GetObjectNotFoundMessage()
        {
            return LockServiceLocalResources.OrderNotFound;
        }
        public string GetNewObjectIsFoundMessage()
        {
            return LockServiceLocalResources.NewOrderIsFound;
        }
        
        public int Number
        {
            get { return number; }
        }
        
        public IRestaurantSection RestaurantSection
        {
            get { return restaurantSection; }
        }
        
        public bool IsSentToServer
        {
            get { return isSentToServer; }
        }
        
        public IStore DestinationStore
        {
            get { return destinationStore; }
        }
        
        public IUser DestinationCustomer
        {
            get { return destinationCustomer; }
        }
        
        public IStore SourceStore
        {
            get { return sourceStore; }
        }
        
        public IUser Counteragent
        {
            get { return counteragent; }
        }
        
        public DocumentType DocumentType
        {
            get { return documentType; }
        }
        
        public IDocumentTypeSettings Settings
        {
            get { return settings; }
        }
        
        public IConfigurablePaymentType Type
        {
            get { return type; }
        }
        
        public DateTime SavedTime
        {
            get { return savedTime; }
        }
        
        public IUser Author
        {
            get { return author; }
        }
        
        public string Comment
        {
            get { return comment; }
        }
        
        public IUser AuthorizedBy
        {
            get { return authorizedBy; }
        }
        
        /// <summary>
        /// Returns the list made by ToList in the public constructor. For an instance made by the
        /// private constructor it returns the Array.Empty initializer, so neither constructor
        /// leaves it null.
        /// </summary>
        public IReadOnlyList<IDocumentItem> Items
        {
            get { return items; }
        }

        /// <summary>
        /// Assigns nothing: items keeps its empty-array initializer, and every other field stays at
        /// its default. That includes the references the public constructor treats as required.
        /// </summary>
        private Document()
        {
        }

        /// <summary>
        /// Конструктор, который дергается при десериализации XML
        /// </summary>
        public Document(Guid id, IEnumerable<IDocumentItem> items, int number, IRestaurantSection restaurantSection, bool isSentToServer, IStore destinationStore, IUser destinationCustomer, IStore sourceStore, IUser counteragent, DocumentType documentType, IDocumentTypeSettings settings, IConfigurablePaymentType type, DateTime savedTime, IUser author, string comment, IUser authorizedBy)
            : base(id)
        {
            // Only items, restaurantSection, author and authorizedBy are required. The stores,
            // customer, counteragent, settings, type and comment may be null and are stored
            // exactly as given.
            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }
            if (restaurantSection == null)
            {
                throw new ArgumentNullException(nameof(restaurantSection));
            }
            if (author == null)
            {
                throw new ArgumentNullException(nameof(author));
            }
            if (authorizedBy == null)
            {
                throw new ArgumentNullException(nameof(authorizedBy));
            }
            // Rejects any null element before the items are copied, so every stored item can be
            // used without a null check.
            if (items.Any(i => i == null))
            {
                throw new ArgumentException(@"Collection contains null elements", nameof(items));
            }
            
            // ToList copies the elements into a new list, so adding to or removing from the
            // caller's collection later does not change Items.
            this.items = items.ToList();
            this.number = number;
            this.restaurantSection = restaurantSection;
            this.isSentToServer = isSentToServer;
            this.destinationStore = destinationStore;
            this.destinationCustomer = destinationCustomer;
            this.sourceStore = sourceStore;
            this.counteragent = counteragent;
            this.documentType = documentType;
            this.settings = settings;
            this.type = type;
            this.savedTime = savedTime;
            this.author = author;
            this.comment = comment;
            this.authorizedBy = authorizedBy;
        }
    }
}
