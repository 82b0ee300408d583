using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Data.Documents;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Documents;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.EntityBuilders.Documents
{
    public sealed class DocumentBuilder: IDocumentBuilder
    {
        private readonly Guid id;
        private readonly int number;
        private readonly IRestaurantSection restaurantSection;
        private readonly IUser counteragent;
        private readonly DocumentType documentType;
        private readonly IDocumentTypeSettings settings;
        private readonly IConfigurablePaymentType type;
        private readonly IUser author;
        private readonly IUser authorizedBy;
        private bool isSentToServer;
        private IStore destinationStore;
        private IUser destinationCustomer;
        private IStore sourceStore;
        private DateTime savedTime;
        private string comment;
        private readonly IList<IDocumentItemBuilder> items;

        /// <summary>
        /// Does nothing, so the setters have no cache to clear and an invalidation that reaches
        /// this builder goes no further; Parent is not consulted.
        /// </summary>
        public void Invalidate()
        {
        }

        public IDocumentEntity ToDocument()
        {
            return new Document(
                Id,
                Items.Select( i => i.ToDocumentItem() ),
                Number,
                RestaurantSection,
                IsSentToServer,
                DestinationStore,
                DestinationCustomer,
                SourceStore,
                Counteragent,
                DocumentType,
                Settings,
                Type,
                SavedTime,
                Author,
                Comment,
                AuthorizedBy );
        }

        IReadOnlyList<IDocumentItem> IDocument.Items { get { return (IReadOnlyList<IDocumentItem>)Items; } }
        
        public Guid Id { get { return id; } }
        
        public int Number { get { return number; } }

        public IRestaurantSection RestaurantSection { get { return restaurantSection; } }

        public IUser Counteragent { get { return counteragent; } }

        public DocumentType DocumentType { get { return documentType; } }

        public IDocumentTypeSettings Settings { get { return settings; } }
                
        public IConfigurablePaymentType Type { get { return type; } }

        public IUser Author { get { return author; } }

        public IUser AuthorizedBy { get { return authorizedBy; } }

        public bool IsSentToServer
        {
            get
            {
                return isSentToServer;
            }
            set
            {
                // Every setter returns early on an equal value; for the store and customer
                // properties that means the same instance.
                if( isSentToServer == value )
                    return;

                isSentToServer = value;
                Invalidate();
            }
        }

        public IStore DestinationStore
        {
            get
            {
                return destinationStore;
            }
            set
            {
                if( destinationStore == value )
                    return;

                destinationStore = value;
                Invalidate();
            }
        }

        public IUser DestinationCustomer
        {
            get
            {
                return destinationCustomer;
            }
            set
            {
                if( destinationCustomer == value )
                    return;

                destinationCustomer = value;
                Invalidate();
            }
        }

        public IStore SourceStore
        {
            get
            {
                return sourceStore;
            }
            set
            {
                if( sourceStore == value )
                    return;

                sourceStore = value;
                Invalidate();
            }
        }

        public DateTime SavedTime
        {
            get
            {
                return savedTime;
            }
            set
            {
                // DateTime == compares ticks only, so a value that differs only in Kind counts as
                // equal and is not stored.
                if( savedTime == value )
                    return;

                savedTime = value;
                Invalidate();
            }
        }

        public string Comment
        {
            get
            {
                return comment;
            }
            set
            {
                // String == compares content, so an equal string from another instance is not
                // stored.
                if( comment == value )
                    return;

                comment = value;
                Invalidate();
            }
        }

        public IList<IDocumentItemBuilder> Items { get { return items; } }

        public DocumentBuilder( Guid id, int number, IRestaurantSection restaurantSection, IUser counteragent, DocumentType documentType, IDocumentTypeSettings settings,
                                IConfigurablePaymentType type, IUser author, IUser authorizedBy )
        {
            // Only restaurant section, author and authorizer are required; counteragent, settings
            // and payment type may be null.
            if( restaurantSection == null )
                throw new ArgumentNullException( "restaurantSection" );
            if( author == null )
                throw new ArgumentNullException( "author" );
            if( authorizedBy == null )
                throw new ArgumentNullException( "authorizedBy" );

            this.id = id;
            this.number = number;
            this.restaurantSection = restaurantSection;
            this.counteragent = counteragent;
            this.documentType = documentType;
            this.settings = settings;
            this.type = type;
            this.author = author;
            this.authorizedBy = authorizedBy;
            // A new document starts with an empty item list created with this builder.
            items = new NotifyChangesList<IDocumentItemBuilder>( this, false );
        }

        public DocumentBuilder( IDocumentEntity document )
        {
            if( document == null )
                throw new ArgumentNullException( "document" );

            id = document.Id;
            number = document.Number;
            restaurantSection = document.RestaurantSection;
            isSentToServer = document.IsSentToServer;
            destinationStore = document.DestinationStore;
            destinationCustomer = document.DestinationCustomer;
            sourceStore = document.SourceStore;
            counteragent = document.Counteragent;
            documentType = document.DocumentType;
            settings = document.Settings;
            type = document.Type;
            savedTime = document.SavedTime;
            author = document.Author;
            comment = document.Comment;
            authorizedBy = document.AuthorizedBy;
            // Each source item is wrapped as a builder through the data factory, with this builder
            // passed in alongside it.
            items = new NotifyChangesList<IDocumentItemBuilder>( this,
                                                                document.Items.Select( i => ServiceFactory.Instance.DataFactory.CreateBuilder( i, this ) ),
                                                                false );
        }

        /// <summary>
        /// Refreshes the item list and the editable fields from the entity; id, number, section,
        /// counteragent, type, settings, author and authorizer keep this builder's values whatever
        /// the entity holds.
        /// </summary>
        public void Update( IDocumentEntity document )
        {
            if( document == null )
                throw new ArgumentNullException( "document" );

            // Items are rebuilt through the data factory and placed with Items.Set before the
            // other fields are written.
            Items.Set( document.Items.Select( i => ServiceFactory.Instance.DataFactory.CreateBuilder( i, this ) ) );
            // Fields are assigned directly, bypassing the setters and their equality checks.
            isSentToServer = document.IsSentToServer;
            destinationStore = document.DestinationStore;
            destinationCustomer = document.DestinationCustomer;
            sourceStore = document.SourceStore;
            savedTime = document.SavedTime;
            comment = document.Comment;
        }

        public IEntityBuilder Parent { get; set; }
    }
}
