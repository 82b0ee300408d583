using System;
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
	internal sealed class DocumentBuilder : IDocumentBuilder
	{
		#region Fields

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

		/// <summary>
		/// Owned list of item builders; the same instance backs both the mutable Items and the
		/// read-only IDocument.Items view.
		/// </summary>
		private readonly NotifyChangesList<IDocumentItemBuilder> items;

		#endregion

		#region IDataEntity

		public Guid Id => id;

		#endregion
	
		#region IDocumentEntity

		public int Number => number;

		public IRestaurantSection RestaurantSection => restaurantSection;

		public IUser Counteragent => counteragent;

		public DocumentType DocumentType => documentType;

		public IDocumentTypeSettings Settings => settings;

		public IConfigurablePaymentType Type => type;

		public IUser Author => author;

		public IUser AuthorizedBy => authorizedBy;

		public bool IsSentToServer
		{
			get { return isSentToServer; }
			set
			{
				// Only an actual change calls Invalidate, which does nothing in this class.
				if(isSentToServer != value)
				{
					isSentToServer = value;
					Invalidate();
				}
			}
		}

		public IStore DestinationStore
		{
			get { return destinationStore; }
			set
			{
				if(destinationStore != value)
				{
					destinationStore = value;
					Invalidate();
				}
			}
		}

		public IUser DestinationCustomer
		{
			get { return destinationCustomer; }
			set
			{
				if(destinationCustomer != value)
				{
					destinationCustomer = value;
					Invalidate();
				}
			}
		}

		public IStore SourceStore
		{
			get { return sourceStore; }
			set
			{
				if(sourceStore != value)
				{
					sourceStore = value;
					Invalidate();
				}
			}
		}

		public DateTime SavedTime
		{
			get { return savedTime; }
			set
			{
				// DateTime equality compares ticks only, so a value that differs just in Kind
				// counts as unchanged and does not call Invalidate.
				if(savedTime != value)
				{
					savedTime = value;
					Invalidate();
				}
			}
		}

		#endregion

		#region IDocument

		public IList<IDocumentItemBuilder> Items => items;

		/// <summary>
		/// Read-only view over the same list, so changes made through Items show up here too.
		/// </summary>
		IReadOnlyList<IDocumentItem> IDocument.Items => items;

		#endregion

		#region Constructors

		public DocumentBuilder(Guid id, int number, IRestaurantSection restaurantSection, IUser counteragent,
			DocumentType documentType, IDocumentTypeSettings settings, IConfigurablePaymentType type,
			IUser author, IUser authorizedBy)
		{
			// Section, author and authorizer are required; counteragent, settings and payment type
			// may be null.
			if(restaurantSection == null)
				throw new ArgumentNullException("restaurantSection");

			if(author == null)
				throw new ArgumentNullException("author");

			if(authorizedBy == null)
				throw new ArgumentNullException("authorizedBy");

			this.id = id;

			this.number = number;

			this.restaurantSection = restaurantSection;
			this.counteragent = counteragent;

			this.documentType = documentType;
			this.settings = settings;
			this.type = type;

			this.author = author;
			this.authorizedBy = authorizedBy;

			// A document built this way starts with no items.
			items = new NotifyChangesList<IDocumentItemBuilder>(this, false);
		}

		/// <summary>
		/// Copies every value from the entity; unlike the other constructor, it does not check
		/// section or authors for null.
		/// </summary>
		public DocumentBuilder(IDocumentEntity document)
		{
			if(document == null)
				throw new ArgumentNullException("document");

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
			authorizedBy = document.AuthorizedBy;

			// The data factory wraps each entity item in a builder and receives this document, so
			// the list holds builders rather than the source items.
			items = new NotifyChangesList<IDocumentItemBuilder>(this,
				document.Items.Select(i => ServiceFactory.Instance.DataFactory.CreateBuilder(i, this)), false);
		}

		#endregion

		#region Methods

		public void Update(IDocumentEntity document)
		{
			if(document == null)
				throw new ArgumentNullException("document");

			// Replaces the whole item list. Number, section, counteragent, type, settings and
			// authors are readonly and keep their constructor values even if the incoming document
			// differs.
			items.Set(document.Items.Select(i => ServiceFactory.Instance.DataFactory.CreateBuilder(i, this)));

			// Fields are written directly, so no setter comparison or Invalidate runs during
			// Update.
			isSentToServer = document.IsSentToServer;
			destinationStore = document.DestinationStore;
			destinationCustomer = document.DestinationCustomer;
			sourceStore = document.SourceStore;
			savedTime = document.SavedTime;
		}

		#endregion

		#region IEntityBuilder

		public IEntityBuilder Parent { get; set; }

		public void Invalidate() { }

		public IDocumentEntity ToDocument()
		{
			return
				new Document(
					Id,
					Items.Select(
						i => i.ToDocumentItem()),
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
					AuthorizedBy);
		}

		#endregion
	}
}
