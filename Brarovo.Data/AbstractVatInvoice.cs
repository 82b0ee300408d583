using Brarovo.Framework.Data;
using System;
using System.Collections.Generic;
using Vocab.Brarovo.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Abstract base for tax invoices; Department must never be null, while CustomerId and the
	/// fiscal fields may stay empty.
	/// </summary>
	[DataClass(VocabTypes.AbstractVatInvoice)]
	public abstract class AbstractVatInvoice : AbstractDocument
	{
		private Guid customerId;
		/// <summary>
		/// Подразделение абстрактного счета-фактуры.
		/// </summary>
		public DepartmentEntity Department
		{
			get
			{
				return department;
			}
			/// <summary>Устанавливает значение</summary>
			/// <param name="value">Значение свойства</param>
			set
			{
				// Null is rejected here because the field carries NotNullField, but the
				// constructors assign it directly without this check, so a null passed there is
				// not caught.
				if (ReferenceEquals(value, null))
				{
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				department = value;
			}
		}

		[NotNullField]
		private DepartmentEntity department;
		private int? cashRegisterNumber;
		private int? sessionNumber;
		private int? orderNumber;
		private string fiscalChequeNumber;
		private string fiscalRegisterNumber;
		/// <summary>
		/// The list is created once and is read-only as a reference, so Items is never null;
		/// callers add and remove positions in place.
		/// </summary>
		[NotNullField, HasDefaultValue]
		private readonly List<AbstractVatInvoiceItem> items = new List<AbstractVatInvoiceItem>();

		/// <summary>
		/// Default constructor.
		/// </summary>
		protected AbstractVatInvoice() : base()
		{
		}
		
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="id">Идентификатор счета.</param>
		/// <param name="dateIncoming">Дата поступления документа в систему.</param>
		/// <param name="documentNumber">Номер счета.</param>
		/// <param name="status">Статус счета.</param>
		/// <param name="customerId">Клиент, на которого выставлен счет.</param>
		/// <param name="department">Подразделение, в котором выставлен счет.</param>
		protected AbstractVatInvoice(
			Guid id,
			DateTime dateIncoming,
			string documentNumber,
			DocumentStatus status,
			Guid customerId,
			DepartmentEntity department) : 
				base(id, dateIncoming, documentNumber, status)
		{
			// Guid.Empty is accepted here, so an invoice may carry no customer.
			this.customerId = customerId;
			this.department = department;
		}

		/// <summary>Инициализирует новый экземпляр класса AbstractVatInvoice</summary>
		/// <param name="id">Начальное значение свойства AbstractVatInvoice.Id</param>
		/// <param name="dateIncoming">Начальное значение свойства AbstractDocument.DateIncoming</param>
		/// <param name="documentNumber">Начальное значение свойства AbstractDocument.DocumentNumber</param>
		/// <param name="customerId">Начальное значение свойства CustomerId</param>
		/// <param name="department">Начальное значение свойства Department</param>
		protected AbstractVatInvoice(System.Guid id, System.DateTime dateIncoming, string documentNumber, Guid customerId, DepartmentEntity department) : base(id, dateIncoming, documentNumber)
		{
			// This overload leaves the document status to the base constructor's default.
			this.customerId = customerId;
			this.department = department;
		}
		public Guid CustomerId
		{
			get
			{
				return customerId;
			}
			set
			{
				customerId = value;
			}
		}
		
		/// <summary>
		/// Nullable: null means no cash register is recorded, which differs from register zero.
		/// </summary>
		public int? CashRegisterNumber
		{
			get
			{
				return cashRegisterNumber;
			}
			set
			{
				cashRegisterNumber = value;
			}
		}
		
		/// <summary>
		/// Номер смены, в которой выставлен счет.
		/// </summary>
		public int? SessionNumber
		{
			get
			{
				return sessionNumber;
			}
			set
			{
				sessionNumber = value;
			}
		}
		
		/// <summary>
		/// Номер заказа, в котором выставлен счет.
		/// </summary>
		public int? OrderNumber
		{
			get
			{
				return orderNumber;
			}
			set
			{
				orderNumber = value;
			}
		}
		
		/// <summary>
		/// Номер печатного фискального документа (ОФД), истории фискальных операций (ОФХ), ответного сообщения (ОИ) в ФН, который отражает время выставления счета
		/// Устарело. Больше не используется.
		/// Остается для совместимости.
		/// </summary>
		public string FiscalChequeNumber
		{
			get
			{
				return fiscalChequeNumber;
			}
			set
			{
				fiscalChequeNumber = value;
			}
		}
		
		/// <summary>
		/// Заводской номер ФН, в котором выставлен счет.
		/// Устарело. Больше не используется.
		/// Остается для совместимости.
		/// </summary>
		public string FiscalRegisterNumber
		{
			get
			{
				return fiscalRegisterNumber;
			}
			set
			{
				fiscalRegisterNumber = value;
			}
		}
		
		/// <summary>
		/// Gets позиции счета
		/// </summary>
		public List<AbstractVatInvoiceItem> Items
		{
			get
			{
				return items;
			}
		}
	}
}
