using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	/// <summary>
	/// Элемент сверки
	/// </summary>
	[DataClass("EgaisReconciliationDocumentItem")]
	public class EgaisReconciliationDocumentItem : Entity {
		/// <summary>
		/// Номер отображения
		/// </summary>
		private int num;
		/// <summary>
		/// Сверка
		/// </summary>
		[NotNullField]
		private EgaisReconciliationDocument document;
		/// <summary>
		/// Марка
		/// </summary>
		private string mark;
		/// <summary>
		/// Серия марки
		/// </summary>
		private string markSeries;
		/// <summary>
		/// Номер марки
		/// </summary>
		private string markNumber;
		/// <summary>
		/// Неидентифицированная
		/// </summary>
		private bool unidentifiedDuringInventory;
		/// <summary>
		/// Регион производителя (Серия)
		/// </summary>
		private string bRegId;
		/// <summary>
		/// Код алкогольной продукции (ЕГАИС)
		/// </summary>
		private string egaisAlcCode;
		/// <summary>
		/// Наименование (ЕГАИС)
		/// </summary>
		private string egaisProductName;
		/// <summary>
		/// Алкогольная продукция
		/// </summary>
		private Product product;
		/// <summary>
		/// Класс алкоголя
		/// </summary>
		private string alcoholClass;
		/// <summary>
		/// Остаток объема (мл)
		/// </summary>
		private int? volumeRemained;
		/// <summary>
		/// Емкость (мл)
		/// </summary>
		private int capacity;
		/// <summary>
		/// Автоматическое состояние такси акцизных марок.
		/// </summary>
		private EgaisReconciliationItemState automaticItemState;
		/// <summary>
		/// Идентификатор исправляющего документа
		/// </summary>
		private Guid? fixDocumentId;
		/// <summary>
		/// Тип исправляющего документа
		/// </summary>
		private DocumentType fixDocumentType;
		/// <summary>
		/// Номер исправляющего документа
		/// </summary>
		private string fixDocumentNumber;

		/// <summary>Protected constructor only for deserializing, don't use it for creation</summary>
		protected EgaisReconciliationDocumentItem () : base() {}

		// full constructor
		public EgaisReconciliationDocumentItem(Guid id, int num, EgaisReconciliationDocument document, string mark, string markSeries, string markNumber, bool unidentifiedDuringInventory, string bRegId, string egaisAlcCode, string egaisProductName, Product product, string alcoholClass, int? volumeRemained, int capacity, EgaisReconciliationItemState automaticItemState, Guid? fixDocumentId, DocumentType fixDocumentType, string fixDocumentNumber) : base(id) {
			// The item must point at its parent document; the document's Items list is not updated
			// here, so adding to it is the caller's job.
			this.num = num;
			this.document = document;
			this.mark = mark;
			this.markSeries = markSeries;
			this.markNumber = markNumber;
			this.unidentifiedDuringInventory = unidentifiedDuringInventory;
			this.bRegId = bRegId;
			this.egaisAlcCode = egaisAlcCode;
			this.egaisProductName = egaisProductName;
			this.product = product;
			this.alcoholClass = alcoholClass;
			this.volumeRemained = volumeRemained;
			// Capacity and VolumeRemained are in millilitres; VolumeRemained is nullable so an
			// unknown remainder differs from 0 ml.
			this.capacity = capacity;
			this.automaticItemState = automaticItemState;
			// The three fix-document fields describe one correcting document and are meant to be
			// set together; none are checked.
			this.fixDocumentId = fixDocumentId;
			this.fixDocumentType = fixDocumentType;
			this.fixDocumentNumber = fixDocumentNumber;
		}
		// compact constructor
		public EgaisReconciliationDocumentItem(Guid id, EgaisReconciliationDocument document) : base(id) {
			// The compact form leaves every other field at its default: Num 0, Capacity 0,
			// Unidentified false, references null.
			this.document = document;
		}
		/// <summary>
		/// Номер отображения
		/// </summary>
		public int Num {
			set { num = value; }
			get { return num; }
		}
		/// <summary>
		/// Сверка
		/// </summary>
		public EgaisReconciliationDocument Document {
			// The cast to object forces a reference null check, bypassing any overloaded equality
			// operator on the document type.
			set {
				if (value == null) {
					// Document is NotNull; null here throws ArgumentNullException, though the
					// constructors do not check it.
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				this.document = value;
			}
			get { return document; }
		}
		/// <summary>
		/// Марка
		/// </summary>
		public string Mark {
			set { mark = value; }
			get { return mark; }
		}
		/// <summary>
		/// Серия марки
		/// </summary>
		public string MarkSeries {
			set { markSeries = value; }
			get { return markSeries; }
		}
		/// <summary>
		/// Номер марки
		/// </summary>
		public string MarkNumber {
			set { markNumber = value; }
			get { return markNumber; }
		}
		/// <summary>
		/// Неидентифицированная
		/// </summary>
		public bool UnidentifiedDuringInventory {
			set { unidentifiedDuringInventory = value; }
			get { return unidentifiedDuringInventory; }
		}
		/// <summary>
		/// Регион производителя (Серия)
		/// </summary>
		public string BRegId {
			set { bRegId = value; }
			get { return bRegId; }
		}
		/// <summary>
		/// Код алкогольной продукции (ЕГАИС)
		/// </summary>
		public string EgaisAlcCode {
			set { egaisAlcCode = value; }
			get { return egaisAlcCode; }
		}
		/// <summary>
		/// Наименование (ЕГАИС)
		/// </summary>
		public string EgaisProductName {
			set { egaisProductName = value; }
			get { return egaisProductName; }
		}
		/// <summary>
		/// Алкогольная продукция
		/// </summary>
		public Product Product {
			set { product = value; }
			get { return product; }
		}
		/// <summary>
		/// Класс алкоголя
		/// </summary>
		public string AlcoholClass {
			set { alcoholClass = value; }
			get { return alcoholClass; }
		}
		/// <summary>
		/// Остаток объема (мл)
		/// </summary>
		public int? VolumeRemained {
			// Null means no remainder recorded, unlike 0, which means empty.
			set { volumeRemained = value; }
			get { return volumeRemained; }
		}
		/// <summary>
		/// Емкость (мл)
		/// </summary>
		public int Capacity {
			set { capacity = value; }
			get { return capacity; }
		}
		/// <summary>
		/// Автоматическое состояние такси акцизных марок.
		/// </summary>
		public EgaisReconciliationItemState AutomaticItemState {
			set { automaticItemState = value; }
			get { return automaticItemState; }
		}
		/// <summary>
		/// Идентификатор исправляющего документа
		/// </summary>
		public Guid? FixDocumentId {
			set { fixDocumentId = value; }
			get { return fixDocumentId; }
		}
		/// <summary>
		/// Тип исправляющего документа
		/// </summary>
		public DocumentType FixDocumentType {
			set { fixDocumentType = value; }
			get { return fixDocumentType; }
		}
		/// <summary>
		/// Номер исправляющего документа
		/// </summary>
		public string FixDocumentNumber {
			set { fixDocumentNumber = value; }
			get { return fixDocumentNumber; }
		}
	}
}
