using System;
using System.Collections.Generic;
using Brarovo.Framework.Common.CommonClasses;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Базовый класс документа (WayBill, FB)
	/// </summary>
	[DataClass("EgaisAbstractDocument")]
	public abstract class EgaisAbstractDocument : AbstractExternalDocument
	{
		/// <summary>
		/// Флаг, указывающий что данный документ создан автоматически.
		/// Этот документ не будет отображаться в диалоге проводки накладной.
		/// </summary>
		[HasDefaultValue]
		private bool isAutomatic;

		/// <summary>
		/// id подразделения, донора кега, списанного в этом документе (для отслеживания CP.UALC-3032)
		/// </summary>
		private Guid? departmentId;

		/// <summary>
		/// реплика для входящих документов
		/// </summary>
		private string replyId;

		/// <summary>
		/// Имя файла, с которым документ был последний раз успешно отправлен
		/// </summary>
		private string sentFileName;

		/// <summary>
		/// Сообщение об ошибке при отправке документа
		/// </summary>
		private string sentErrorMessage;

		/// <summary>
		/// Дата обработки документы (подтверждение/отклонение) со стороны ЕГАИС
		/// </summary>
		private DateTime? dateProcessedByEgais;

		/// <summary>
		/// Default constructor
		/// </summary>
		protected EgaisAbstractDocument() { }

		/// <summary>
		/// departmentId is nullable; the single-argument constructor below leaves it null.
		/// </summary>
		protected EgaisAbstractDocument(Guid id, Guid? departmentId) : base(id)
		{
			this.departmentId = departmentId;
		}

		protected EgaisAbstractDocument(Guid id) : base(id) { }

		/// <summary>
		/// Per the field comment, an automatic document is hidden from the invoice posting dialog,
		/// so setting this flag changes what users see.
		/// </summary>
		public bool IsAutomatic { get { return isAutomatic; } set { isAutomatic = value; } }

		public Guid? DepartmentId { get { return departmentId; } set { departmentId = value; } }

		public string ReplyId { get { return replyId; } set { replyId = value; } }

		public string SentFileName { get { return sentFileName; } set { sentFileName = value; } }

		public string SentErrorMessage { get { return sentErrorMessage; } set { sentErrorMessage = value; } }

		/// <summary>
		/// Null until the registry confirms or rejects the document.
		/// </summary>
		public DateTime? DateProcessedByEgais { get { return dateProcessedByEgais; } set { dateProcessedByEgais = value; } }
	}

	/// <summary>
	/// Базовый класс позиции документа (WayBillPosition, FBItem)
	/// </summary>
	[DataClass("EgaisAbstractDocumentItem")]
	public abstract class EgaisAbstractDocumentItem : AbstractExternalDocumentItem
	{
		/// <summary>
		///  информация о продукте по его коду (из справочника EGAISProductInfo)
		/// </summary>
		[NotNullField]
		private EgaisProductInfo productInfo;

		/// <summary>
		/// Default constructor
		/// </summary>
		protected EgaisAbstractDocumentItem() { }
		protected EgaisAbstractDocumentItem(Guid id, int num, Product supplierProduct, MeasureUnit amountUnit, Guid? containerId, EgaisProductInfo productInfo) : base(id, num, supplierProduct, amountUnit, containerId)
		{
			this.productInfo = productInfo;
		}

		/// <summary>
		/// Short constructor for subclasses; the num, product, unit and container fields are left
		/// to base(id).
		/// </summary>
		protected EgaisAbstractDocumentItem(Guid id, EgaisProductInfo productInfo) : base(id)
		{
			this.productInfo = productInfo;
		}

		public EgaisProductInfo ProductInfo
		{
			get { return productInfo; }
			set
			{
				if (value == null) { throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull"); }
				productInfo = value;
			}
		}
	}

	/// <summary>
	/// Базовый класс внутреннего документа (WayBillAct)
	/// </summary>
	[DataClass("EgaisAbstractInternalDocument")]
	public abstract class EgaisAbstractInternalDocument : EgaisAbstractDocument
	{
		/// <summary>
		/// Идентификатор внутреннего документа
		/// </summary>
		[NotNullField, HasDefaultValue]
		private string sourceRarId = "";

		/// <summary>
		/// Статус внутреннего документа
		/// </summary>
		[NotNullField]
		private EgaisInternalDocumentStatus status;

		/// <summary>
		/// данные квитанции о регистрации документа в ЕГАИС
		/// </summary>
		private EgaisResultData ticketReceiveData;

		/// <summary>
		/// данные квитанции об обработки документа в ЕГАИС
		/// </summary>
		private EgaisResultData ticketProcessData;

		/// <summary>
		/// Nullable registry id, separate from the NotNull SourceRarId; it stays null until set.
		/// </summary>
		private string documentRegId;

		/// <summary>
		/// Default constructor
		/// </summary>
		protected EgaisAbstractInternalDocument() { }

		/// <summary>
		/// sourceRarId and status are assigned without the null checks their setters perform, so
		/// callers must pass non-null values to keep the NotNull rule.
		/// </summary>
		protected EgaisAbstractInternalDocument(Guid id, Guid? departmentId, string sourceRarId, EgaisInternalDocumentStatus status) : base(id, departmentId)
		{
			this.sourceRarId = sourceRarId;
			this.status = status;
		}

		protected EgaisAbstractInternalDocument(Guid id, string sourceRarId, EgaisInternalDocumentStatus status) : base(id)
		{
			this.sourceRarId = sourceRarId;
			this.status = status;
		}

		public string SourceRarId
		{
			get { return sourceRarId; }
			set
			{
				if (value == null) { throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull"); }
				sourceRarId = value;
			}
		}

		public EgaisInternalDocumentStatus Status
		{
			get { return status; }
			set
			{
				if (value == null) { throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull"); }
				status = value;
			}
		}

		/// <summary>
		/// Holds the registration receipt, while TicketProcessData holds the processing receipt;
		/// either can be null while the receipt is pending.
		/// </summary>
		public EgaisResultData TicketReceiveData { get { return ticketReceiveData; } set { ticketReceiveData = value; } }

		public EgaisResultData TicketProcessData { get { return ticketProcessData; } set { ticketProcessData = value; } }

		public string DocumentRegId { get { return documentRegId; } set { documentRegId = value; } }
	}

	/// <summary>
	/// Базовый класс накладной (WayBill, FB).
	/// </summary>
	[DataClass("EgaisAbstractInvoice")]
	public abstract class EgaisAbstractInvoice : EgaisAbstractDocument
	{
		/// <summary>
		/// Версия документа
		/// </summary>
		[NotNullField]
		private EgaisApiVersion versionInvoice;

		/// <summary>
		/// Склад отправителя
		/// </summary>
		private string identityId;

		/// <summary>
		/// Отправлено в контейнерах
		/// </summary>
		private Nullable<bool> packed;

		/// <summary>
		/// Id в системе получателя, как номер товарной накладной или номер заказа Id WayBill received by URI from WayBillV2 или FB Response(с сервера)
		/// Значение может присутствовать только для рассылки подготовленной родным сервером
		/// </summary>
		private string wbRegId;

		/// <summary>
		/// WayBillV2 WbNumber or FB DocNumber (без кодового префикса) (с сервера)
		/// </summary>
		private string wbNumber;

		/// <summary>
		/// Дата составления транспортной накладной
		/// </summary>
		private Nullable<DateTime> wbDate;

		/// <summary>
		/// Фактическая дата отгрузки
		/// </summary>
		private Nullable<DateTime> shippingDate;

		/// <summary>
		/// Информация о транспорте
		/// </summary>
		private EgaisTransportInfo transportInfo;

		/// <summary>
		/// Грузоотправитель
		/// </summary>
		[NotNullField]
		private EgaisOrganizationInfo shipperInfo;

		/// <summary>
		/// Грузоотправитель
		/// </summary>
		private User shipper;

		/// <summary>
		/// Грузополучатель
		/// </summary>
		[NotNullField]
		private EgaisOrganizationInfo recipientInfo;

		/// <summary>
		/// Поставщик
		/// </summary>
		private EgaisOrganizationInfo supplierInfo;

		private string invoiceBase;

		/// <summary>
		/// Default constructor
		/// </summary>
		protected EgaisAbstractInvoice() { }

		/// <summary>
		/// Assigns every field as given. versionInvoice, shipperInfo and recipientInfo are NotNull
		/// fields, but they are not checked here.
		/// </summary>
		protected EgaisAbstractInvoice(
			Guid id,
			Guid? departmentId,
			EgaisApiVersion versionInvoice,
			string identityId,
			Nullable<bool> packed,
			string wbRegId,
			string wbNumber,
			Nullable<DateTime> wbDate,
			Nullable<DateTime> shippingDate,
			EgaisTransportInfo transportInfo,
			EgaisOrganizationInfo shipperInfo,
			User shipper,
			EgaisOrganizationInfo recipientInfo,
			EgaisOrganizationInfo supplierInfo,
			string invoiceBase) : base(id, departmentId)
		{
			this.versionInvoice = versionInvoice;
			this.identityId = identityId;
			this.packed = packed;
			this.wbRegId = wbRegId;
			this.wbNumber = wbNumber;
			this.wbDate = wbDate;
			this.shippingDate = shippingDate;
			this.transportInfo = transportInfo;
			this.shipperInfo = shipperInfo;
			this.shipper = shipper;
			this.recipientInfo = recipientInfo;
			this.supplierInfo = supplierInfo;
			this.invoiceBase = invoiceBase;
		}

		/// <summary>
		/// Minimal constructor containing only the NotNull parts; all the optional fields stay
		/// null.
		/// </summary>
		protected EgaisAbstractInvoice(Guid id, EgaisApiVersion versionInvoice, EgaisOrganizationInfo shipperInfo, EgaisOrganizationInfo recipientInfo) : base(id)
		{
			this.versionInvoice = versionInvoice;
			this.shipperInfo = shipperInfo;
			this.recipientInfo = recipientInfo;
		}

		/// <summary>
		/// The version's EgaisCode selects the waybill document format, for example V2 maps to
		/// "WayBill_v2".
		/// </summary>
		public EgaisApiVersion VersionInvoice
		{
			get { return versionInvoice; }
			set
			{
				if (value == null) { throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull"); }
				versionInvoice = value;
			}
		}

		public string IdentityId { get { return identityId; } set { identityId = value; } }

		public Nullable<bool> Packed { get { return packed; } set { packed = value; } }

		public string WbRegId { get { return wbRegId; } set { wbRegId = value; } }

		public string WbNumber { get { return wbNumber; } set { wbNumber = value; } }

		public Nullable<DateTime> WbDate { get { return wbDate; } set { wbDate = value; } }

		public Nullable<DateTime> ShippingDate { get { return shippingDate; } set { shippingDate = value; } }

		public EgaisTransportInfo TransportInfo { get { return transportInfo; } set { transportInfo = value; } }

		public EgaisOrganizationInfo ShipperInfo
		{
			get { return shipperInfo; }
			set
			{
				if (value == null) { throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull"); }
				shipperInfo = value;
			}
		}

		/// <summary>
		/// Separate from ShipperInfo: ShipperInfo holds the registry's organization data, while
		/// Shipper is a User reference and may be null.
		/// </summary>
		public User Shipper { get { return shipper; } set { shipper = value; } }

		public EgaisOrganizationInfo RecipientInfo
		{
			get { return recipientInfo; }
			set
			{
				if (value == null) { throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull"); }
				recipientInfo = value;
			}
		}

		public EgaisOrganizationInfo SupplierInfo { get { return supplierInfo; } set { supplierInfo = value; } }

		public string InvoiceBase { get { return invoiceBase; } set { invoiceBase = value; } }
	}

	/// <summary>
	/// Базовый класс позиции в накладной (WayBillPosition_v1, WayBillPosition_v2..., FBItem)
	/// </summary>
	[DataClass("EgaisAbstractInvoiceItem")]
	public abstract class EgaisAbstractInvoiceItem : EgaisAbstractDocumentItem
	{
		/// <summary>
		/// Уникальный идентификатор строки документа в Системе ЕГАИС поставщика.
		/// </summary>
		[NotNullField, HasDefaultValue]
		private string identityId = "";

		/// <summary>
		/// Справка Б ([/p][/r]WayBillPosition_v1)
		/// </summary>
		private string packId;

		/// <summary>
		/// Партия.
		/// </summary>
		private string party;

		/// <summary>
		/// Id item from [/p][/r]WayBillAct |?
		/// Внутренний Id документа [WayBillAct]
		/// </summary>
		[NotNullField, HasDefaultValue]
		private string aRegId = "";

		/// <summary>
		/// Id item from [/p][/r]WayBill (формируется на сервере) ?
		/// </summary>
		private string bRegId;

		/// <summary>
		/// Марки по коробкам AP_REGID -> BM. Если AP_REGID отрицательный, то значения по данным pdf файла, иначе значения от сервера. Сделано для сохранения согласованности данных по марка -> коробка, Если AP_REGID нет в этом списке, например, сформированное вручную накладная, то используется информация по коробкам из AP.
		/// </summary>
		private List<EgaisMarkBox> marksByBox;

		/// <summary>
		/// Марки не прошедшие подтверждение от сервера
		/// </summary>
		private List<EgaisMark> marksNotConfirmed;

		/// <summary>
		/// Номер марки акцизного сбора.
		/// </summary>
		private string exciseNumber;

		/// <summary>
		/// Дата марки акцизного сбора.
		/// </summary>
		private Nullable<DateTime> exciseDate;

		/// <summary>
		/// Сумма акцизов.
		/// </summary>
		private Nullable<decimal> exciseSum;

		/// <summary>
		/// Тарифная ставка (?).
		/// </summary>
		private Nullable<decimal> exciseBs;

		/// <summary>
		/// Для того, чтобы использовать несколько источников данных от разных клиентов, когда это возможно.
		/// </summary>
		private EgaisOrganizationInfo originalClient;

		/// <summary>
		/// Default constructor
		/// </summary>
		protected EgaisAbstractInvoiceItem() { }

		/// <summary>
		/// /r/p//Act[@NUMBER] write manualy!!!
		/// </summary>
		/// <param name="num"></param>
		/// <param name="supplierProduct"></param>
		/// <param name="amountUnit"></param>
		/// <param name="containerId"></param>
		/// <param name="productInfo"></param>
		/// <param name="identityId"></param>
		/// <param name="aRegId"></param>
		protected EgaisAbstractInvoiceItem(
			Guid id,
			int num,
			Product supplierProduct,
			MeasureUnit amountUnit,
			Guid? containerId,
			EgaisProductInfo productInfo,
			string identityId,
			string packId,
			string party,
			string aRegId,
			string bRegId,
			string exciseNumber,
			Nullable<DateTime> exciseDate,
			Nullable<decimal> exciseSum,
			Nullable<decimal> exciseBs,
			EgaisOrganizationInfo originalClient) : base(id, num, supplierProduct, amountUnit, containerId, productInfo)
		{
			// identityId and aRegId are NotNull fields assigned directly here; a null argument
			// would override their "" default.
			this.identityId = identityId;
			this.packId = packId;
			this.party = party;
			this.aRegId = aRegId;
			this.bRegId = bRegId;
			this.exciseNumber = exciseNumber;
			this.exciseDate = exciseDate;
			this.exciseSum = exciseSum;
			this.exciseBs = exciseBs;
			this.originalClient = originalClient;
		}

		/// <summary>
		/// marksByBox and marksNotConfirmed are never initialized by any constructor, so they stay
		/// null until assigned.
		/// </summary>
		protected EgaisAbstractInvoiceItem(Guid id, EgaisProductInfo productInfo, string identityId, string aRegId) : base(id, productInfo)
		{
			this.identityId = identityId;
			this.aRegId = aRegId;
		}

		public string IdentityId
		{
			get { return identityId; }
			set
			{
				if (value == null) { throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull"); }
				identityId = value;
			}
		}

		public string PackId { get { return packId; } set { packId = value; } }

		public string Party { get { return party; } set { party = value; } }

		public string ARegId
		{
			get { return aRegId; }
			set
			{
				if (value == null) { throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull"); }
				aRegId = value;
			}
		}

		public string BRegId { get { return bRegId; } set { bRegId = value; } }

		/// <summary>
		/// Null and empty are both possible. Per the field comment, a box whose AP_REGID is absent
		/// from this list falls back to the box information from AP.
		/// </summary>
		public List<EgaisMarkBox> MarksByBox { get { return marksByBox; } set { marksByBox = value; } }

		public List<EgaisMark> MarksNotConfirmed { get { return marksNotConfirmed; } set { marksNotConfirmed = value; } }

		public string ExciseNumber { get { return exciseNumber; } set { exciseNumber = value; } }

		public Nullable<DateTime> ExciseDate { get { return exciseDate; } set { exciseDate = value; } }

		public Nullable<decimal> ExciseSum { get { return exciseSum; } set { exciseSum = value; } }

		public Nullable<decimal> ExciseBs { get { return exciseBs; } set { exciseBs = value; } }

		public EgaisOrganizationInfo OriginalClient { get { return originalClient; } set { originalClient = value; } }
	}
}
