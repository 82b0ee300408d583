using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Входящий документ, включающий в себя информацию из накладной - например, STW
	/// </summary>
	[DataClass("AbstractInvoiceDocument")]
	public abstract class AbstractInvoiceDocument : AbstractStoreDocument
	{
		/// <summary>
		/// Срок оплаты
		/// </summary>
		private DateTime? dueDate;
		public DateTime? DueDate
		{
			get { return this.dueDate; }
			set { this.dueDate = value; }
		}

		/// <summary>
		/// Срок оплаты установленный поставщиком
		/// </summary>
		private DateTime? manualPaymentDate;
		public DateTime? ManualPaymentDate
		{
			get { return this.manualPaymentDate; }
			set { this.manualPaymentDate = value; }
		}

		/// <summary>
		/// Поставщик
		/// </summary>
		private User supplier;
		public User Supplier
		{
			get { return this.supplier; }
			set { this.supplier = value; }
		}

		/// <summary>
		/// Склад по умолчанию
		/// </summary>
		private Store defaultStore;
		public Store DefaultStore
		{
			get { return this.defaultStore; }
			set { this.defaultStore = value; }
		}

		/// <summary>
		/// Позиции документа
		/// </summary>
		[NotNullField, HasDefaultValue]
		private readonly List<AbstractInvoiceItem> items = new List<AbstractInvoiceItem>();
		/// <summary>
		/// The list is created once and has no setter, so callers add and remove items in place and
		/// never replace it; it is never null.
		/// </summary>
		public List<AbstractInvoiceItem> Items
		{
			get { return this.items; }
		}

		/// <summary>
		/// Номер накладной
		/// </summary>
		private string invoice;
		public string Invoice
		{
			get { return this.invoice; }
			set { this.invoice = value; }
		}

		/// <summary>
		/// Constructor for Hibernate subclasses only
		/// </summary>
		protected AbstractInvoiceDocument()
		{}
		
		/// <summary>
		/// Constructor for Hibernate subclasses only
		/// </summary>
		protected AbstractInvoiceDocument(Guid id, DateTime dateIncoming, string documentNumber, DocumentStatus status, User supplier)
			: base(id, dateIncoming, documentNumber, status)
		{
			// The supplier goes through the public setter, not the field, so any logic a subclass
			// adds to Supplier runs during construction too.
			this.Supplier = supplier;
		}
		
		protected AbstractInvoiceDocument(Guid id, DateTime dateIncoming, string documentNumber) : base(id, dateIncoming, documentNumber) {}
	}
}
