/*
 * Holds one reconciliation item as a flat data object for a response. Unlike
 * EgaisReconciliationDocumentItem, it has no back-reference to its document. It replaces the
 * Product reference with a product id and name, and it carries an item state where the stored item
 * has an automatic state. It also carries two optional collections of mark history and inventory
 * data. The full constructor sets every scalar field but leaves both collections null until their
 * setters are called. No property checks its value, so null, empty or out-of-range values pass
 * through unchanged.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	/// <summary>
	/// [JSON] Response object for deserialization from ReconciliationDocumentItem local class instance.
	/// </summary>
	[DataClass("EgaisReconciliationDocumentItemResponse")]
	public class EgaisReconciliationDocumentItemResponse {
		/// <summary>
		/// The id is nullable, so an item that has no stored identity can still be represented.
		/// </summary>
		private Guid? id;
		private int num;
		private string mark;
		private string markSeries;
		private string markNumber;
		private bool unidentifiedDuringInventory;
		private string bRegId;
		private string egaisAlcCode;
		private string egaisProductName;
		/// <summary>
		/// The product is flattened into an id and a display name. Both can be null, for example
		/// when no product is matched to the mark.
		/// </summary>
		private Guid? productId;
		private string productName;
		private string alcoholClass;
		/// <summary>
		/// Null here means the remaining volume is unknown, which is different from zero, an empty
		/// container. Capacity, by contrast, is a plain int and defaults to 0 when not set.
		/// </summary>
		private int? volumeRemained;
		private int capacity;
		/// <summary>
		/// This field carries the state to report, and the constructor sets it from its own
		/// parameter. Nothing in this class derives it from any other field.
		/// </summary>
		private EgaisReconciliationItemState itemState;
		private Guid? fixDocumentId;
		private DocumentType fixDocumentType;
		private string fixDocumentNumber;
		/// <summary>
		/// The constructor does not initialize these two collections, so after construction both
		/// are null rather than empty. Readers must check for null before enumerating them.
		/// </summary>
		private ICollection<EgaisReconciliationMarkHistoryItem> markHistoryItems;
		private ICollection<EgaisReconciliationInventoryItem> inventoryItems;

		/// <summary>Protected constructor only for deserializing, don't use it for creation</summary>
		protected EgaisReconciliationDocumentItemResponse() {}

		// full constructor
		public EgaisReconciliationDocumentItemResponse(Guid? id, int num, string mark, string markSeries, string markNumber, bool unidentifiedDuringInventory, string bRegId, string egaisAlcCode, string egaisProductName, Guid? productId, string productName, string alcoholClass, int? volumeRemained, int capacity, EgaisReconciliationItemState itemState, Guid? fixDocumentId, DocumentType fixDocumentType, string fixDocumentNumber) {
			// Copies each argument into its field without any check; a caller that needs the
			// collections must set them afterwards.
			this.id = id;
			this.num = num;
			this.mark = mark;
			this.markSeries = markSeries;
			this.markNumber = markNumber;
			this.unidentifiedDuringInventory = unidentifiedDuringInventory;
			this.bRegId = bRegId;
			this.egaisAlcCode = egaisAlcCode;
			this.egaisProductName = egaisProductName;
			this.productId = productId;
			this.productName = productName;
			this.alcoholClass = alcoholClass;
			this.volumeRemained = volumeRemained;
			this.capacity = capacity;
			this.itemState = itemState;
			this.fixDocumentId = fixDocumentId;
			this.fixDocumentType = fixDocumentType;
			this.fixDocumentNumber = fixDocumentNumber;
		}

		public Guid? Id {
			set { id = value; }
			get { return id; }
		}

		public int Num {
			set { num = value; }
			get { return num; }
		}

		public string Mark {
			set { mark = value; }
			get { return mark; }
		}

		public string MarkSeries {
			set { markSeries = value; }
			get { return markSeries; }
		}

		public string MarkNumber {
			set { markNumber = value; }
			get { return markNumber; }
		}

		public bool UnidentifiedDuringInventory {
			set { unidentifiedDuringInventory = value; }
			get { return unidentifiedDuringInventory; }
		}

		public string BRegId {
			set { bRegId = value; }
			get { return bRegId; }
		}

		public string EgaisAlcCode {
			set { egaisAlcCode = value; }
			get { return egaisAlcCode; }
		}

		public string EgaisProductName {
			set { egaisProductName = value; }
			get { return egaisProductName; }
		}

		public Guid? ProductId {
			set { productId = value; }
			get { return productId; }
		}

		public string ProductName {
			set { productName = value; }
			get { return productName; }
		}

		public string AlcoholClass {
			set { alcoholClass = value; }
			get { return alcoholClass; }
		}

		public int? VolumeRemained {
			set { volumeRemained = value; }
			get { return volumeRemained; }
		}

		public int Capacity {
			set { capacity = value; }
			get { return capacity; }
		}

		public EgaisReconciliationItemState ItemState {
			set { itemState = value; }
			get { return itemState; }
		}

		public Guid? FixDocumentId {
			set { fixDocumentId = value; }
			get { return fixDocumentId; }
		}

		public DocumentType FixDocumentType {
			set { fixDocumentType = value; }
			get { return fixDocumentType; }
		}

		public string FixDocumentNumber {
			set { fixDocumentNumber = value; }
			get { return fixDocumentNumber; }
		}

		/// <summary>
		/// The setter stores the reference it is given, so later changes to that collection by the
		/// caller show up through this property.
		/// </summary>
		public ICollection<EgaisReconciliationMarkHistoryItem> MarkHistoryItems {
			set { markHistoryItems = value; }
			get { return markHistoryItems; }
		}

		/// <summary>
		/// As with MarkHistoryItems, this stays null unless assigned, and it shares whatever
		/// collection instance is passed in.
		/// </summary>
		public ICollection<EgaisReconciliationInventoryItem> InventoryItems {
			set { inventoryItems = value; }
			get { return inventoryItems; }
		}
	}
}
