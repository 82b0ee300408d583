using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Абстрактный входящий документ
	/// </summary>
	[DataClass("AbstractIncomingDocument")]
	public abstract class AbstractIncomingDocument : AbstractInvoiceDocument
	{
		/// <summary>
		/// Сотрудник, сформировавший документы
		/// </summary>
		private User employeePassToAccount;
		public User EmployeePassToAccount
		{
			get { return this.employeePassToAccount; }
			set { this.employeePassToAccount = value; }
		}

		/// <summary>
		/// Номер документов по накладной
		/// </summary>
		private string incomingDocumentNumber;
		public string IncomingDocumentNumber
		{
			get { return this.incomingDocumentNumber; }
			set { this.incomingDocumentNumber = value; }
		}

		/// <summary>
		/// Дата получения накладной
		/// </summary>
		private DateTime? incomingDate;
		public DateTime? IncomingDate
		{
			get { return this.incomingDate; }
			set { this.incomingDate = value; }
		}

		/// <summary>
		/// Соответствие платежа
		/// </summary>
		private bool? deliveryOnTime;
		/// <summary>
		/// Nullable, so null means not recorded, which is distinct from false.
		/// </summary>
		public bool? DeliveryOnTime
		{
			get { return this.deliveryOnTime; }
			set { this.deliveryOnTime = value; }
		}

		/// <summary>
		/// Соответствие заказу
		/// </summary>
		private bool? matchesToTheOrder;
		public bool? MatchesToTheOrder
		{
			get { return this.matchesToTheOrder; }
			set { this.matchesToTheOrder = value; }
		}

		/// <summary>
		/// Constructor for Hibernate subclasses only
		/// </summary>
		protected AbstractIncomingDocument()
		{}
		
		/// <summary>
		/// Constructor for Hibernate subclasses only
		/// </summary>
		protected AbstractIncomingDocument(Guid id, DateTime dateIncoming, string documentNumber, DocumentStatus status, User supplier)
			: base(id, dateIncoming, documentNumber, status, supplier)
		{}
		
		/// <summary>
		/// Supplier, status and all incoming-invoice fields stay null with this constructor.
		/// </summary>
		protected AbstractIncomingDocument(Guid id, DateTime dateIncoming, string documentNumber) : base(id, dateIncoming, documentNumber) {}
	}
}
