using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;
using Vocab.Brarovo.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Invoice tied to one order, with per-payment amounts and document codes.
	/// </summary>
	[DataClass(VocabTypes.DetailedVatInvoice)]
	public class DetailedVatInvoice : AbstractVatInvoice, WithSplitVat
	{
		private Guid orderId;
		private DateTime closeTime;
		/// <summary>
		/// Only the status-taking constructor sets this; the other leaves it false.
		/// </summary>
		private bool fpm;
		[HasDefaultValue]
		private bool storned;
		[HasDefaultValue]
		private bool splitVat;
		private PaCompanyDocumentType paDocumentType;
		private string paDocumentNumber;
		private string cupCode;
		private string cigCode;

		/// <summary>
		/// Keyed by payment Guid, one amount per key; adding an existing key throws, so a repeated
		/// payment must be summed or overwritten by indexer.
		/// </summary>
		[NotNullField, HasDefaultValue]
		private readonly Dictionary<System.Guid, decimal> payments = new Dictionary<System.Guid, decimal>();

		/// <summary>
		/// Default constructor.
		/// </summary>
		protected DetailedVatInvoice() : base()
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
		/// <param name="orderId">Referencec на заказ.</param>
		/// <param name="closeTime">Дата выставления счета.</param>
		public DetailedVatInvoice (
			Guid id, 
			DateTime dateIncoming, 
			string documentNumber, 
			DocumentStatus status, 
			Guid customerId, 
			DepartmentEntity department, 
			Guid orderId, 
			DateTime closeTime,
			bool fpm) : 
				base(id, dateIncoming, documentNumber, status, customerId, department)
		{
			this.orderId = orderId;
			this.closeTime = closeTime;
			this.fpm = fpm;
		}

		/// <summary>Инициализирует новый экземпляр класса DetailedVatInvoice</summary>
		/// <param name="id">Начальное значение свойства AbstractVatInvoice.Id</param>
		/// <param name="dateIncoming">Начальное значение свойства AbstractDocument.DateIncoming</param>
		/// <param name="documentNumber">Начальное значение свойства AbstractDocument.DocumentNumber</param>
		/// <param name="customerId">Начальное значение свойства CustomerId</param>
		/// <param name="department">Начальное значение свойства AbstractVatInvoice.Department</param>
		/// <param name="orderId">Начальное значение свойства OrderId</param>
		/// <param name="closeTime">Начальное значение свойства CloseTime</param>
		public DetailedVatInvoice(System.Guid id, System.DateTime dateIncoming, string documentNumber, Guid customerId, DepartmentEntity department, Guid orderId, System.DateTime closeTime) : base(id, dateIncoming, documentNumber, customerId, department)
		{
			// This overload leaves Fpm false and the status at the base default.
			this.orderId = orderId;
			this.closeTime = closeTime;
		}
		public Guid OrderId
		{
			get
			{
				return orderId;
			}
			set
			{
				orderId = value;
			}
		}
		public DateTime CloseTime
		{
			get
			{
				return closeTime;
			}
			set
			{
				closeTime = value;
			}
		}
		public bool Fpm
		{
			get
			{
				return fpm;
			}
			set
			{
				fpm = value;
			}
		}
		public bool Storned
		{
			get
			{
				return storned;
			}
			set
			{
				storned = value;
			}
		}

		public bool SplitVat
		{
			get
			{
				return splitVat;
			}
			set
			{
				splitVat = value;
			}
		}

		public Dictionary<Guid, decimal> Payments
		{
			get
			{
				return payments;
			}
		}
		
		/// <summary>
		/// Тип предъявляемого документа
		/// </summary>
		public PaCompanyDocumentType PaDocumentType
		{
			get
			{
				return paDocumentType;
			}
			set
			{
				paDocumentType = value;
			}
		}
		
		/// <summary>
		/// Номер предъявляемого документа
		/// </summary>
		public string PaDocumentNumber
		{
			get
			{
				return paDocumentNumber;
			}
			set
			{
				paDocumentNumber = value;
			}
		}
		
		/// <summary>
		/// Код CUP
		/// </summary>
		public string CupCode
		{
			get
			{
				return cupCode;
			}
			set
			{
				cupCode = value;
			}
		}
		
		/// <summary>
		/// Код CIG
		/// </summary>
		public string CigCode
		{
			get
			{
				return cigCode;
			}
			set
			{
				cigCode = value;
			}
		}
	}
}
