/*
 * An abstract cached entity that holds the header of an external document: incoming date, number,
 * store, supplier, created and modified info, two comments, a deleted flag and its line items.
 * Subclasses supply the concrete document and item types. The items list is created with each
 * instance and cannot be replaced, so lines are added and removed through the list returned by
 * Items.
 */
using Brarovo.Common.Data;
using Brarovo.Framework.Data;
using Brarovo.Framework.Common.RemotingHibernate;
using System;
using System.Collections.Generic;

namespace Brarovo.Data {
	[Brarovo.Framework.Data.DataClassAttribute("AbstractExternalDocument")]
	public abstract class AbstractExternalDocument : CachedEntity {
		/// <summary>
		/// Nullable; null means no incoming date has been recorded.
		/// </summary>
		private DateTime? dateIncoming;
		private string documentNumber;
		private OperationInfo modifiedInfo;
		private OperationInfo createdInfo;
		/// <summary>
		/// A C# bool starts false, so a new document is not deleted until the flag is set.
		/// </summary>
		[Brarovo.Framework.Data.HasDefaultValueAttribute]
		private bool deleted;
		private Store store;
		private User supplier;
		private string confirmedComment;
		private string comment;
		/// <summary>
		/// Created once per instance and never reassigned, so Items is never null. It accepts any
		/// AbstractExternalDocumentItem subclass, and nothing here checks that the items share one
		/// concrete type.
		/// </summary>
		[Brarovo.Framework.Data.NotNullFieldAttribute]
		[Brarovo.Framework.Data.HasDefaultValueAttribute]
		private readonly List<AbstractExternalDocumentItem> items = new List<AbstractExternalDocumentItem>();
		protected AbstractExternalDocument() { }
		protected AbstractExternalDocument(Guid id):base(id) { }
		public DateTime? DateIncoming { get { return dateIncoming; } set { dateIncoming = value; } }
		public string DocumentNumber { get { return documentNumber; } set { documentNumber = value; } }
		public OperationInfo ModifiedInfo { get { return modifiedInfo; } set { modifiedInfo = value; } }
		public OperationInfo CreatedInfo { get { return createdInfo; } set { createdInfo = value; } }
		public bool Deleted { get { return deleted; } set { deleted = value; } }
		public Store Store { get { return store; } set { store = value; } }
		public User Supplier { get { return supplier; } set { supplier = value; } }
		public string ConfirmedComment { get { return confirmedComment; } set { confirmedComment = value; } }
		public string Comment { get { return comment; } set { comment = value; } }
		/// <summary>
		/// Has no setter, so callers change the returned list in place rather than swapping it.
		/// </summary>
		public List<AbstractExternalDocumentItem> Items { get { return items; } }
	}
}
