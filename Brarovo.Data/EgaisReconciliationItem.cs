using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	/// <summary>
	/// [JSON] Элемент позиции элемента документа о сверке с остатками.
	/// </summary>
	[DataClass("EgaisReconciliationItem")]
	public class EgaisReconciliationItem {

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
		/// Идентификатор алкогольной продукции
		/// </summary>
		private Guid? productId;
		/// <summary>
		/// Наименование алкогольной продукции
		/// </summary>
		private string productName;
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
		/// Состояние акцизной марки
		/// </summary>
		private EgaisReconciliationItemState itemState;
		/// <summary>
		/// Данные обработки такси акцизных марок.
		/// </summary>
		private ICollection<EgaisReconciliationMarkHistoryItem> markHistoryItems;
		/// <summary>
		/// Данные инвенторизации
		/// </summary>
		private ICollection<EgaisReconciliationInventoryItem> inventoryItems;

		/// <summary>Protected constructor only for deserializing, don't use it for creation</summary>
		protected EgaisReconciliationItem() {}

		// full constructor
		public EgaisReconciliationItem(string mark, string markSeries, string markNumber, bool unidentifiedDuringInventory, string bRegId, string egaisAlcCode, string egaisProductName, Guid? productId, string productName, string alcoholClass, int? volumeRemained, int capacity, EgaisReconciliationItemState itemState) {
			// Same mark fields as the document item but with no id, number or fix document, and
			// the product as id plus name.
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
			// Capacity is non-nullable, so a missing value shows as 0 ml rather than null.
			this.capacity = capacity;
			// The two collections are left null here and must be assigned separately before
			// consumers read them.
			this.itemState = itemState;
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
		/// Идентификатор алкогольной продукции
		/// </summary>
		public Guid? ProductId {
			set { productId = value; }
			get { return productId; }
		}
		/// <summary>
		/// Наименование алкогольной продукции
		/// </summary>
		public string ProductName {
			set { productName = value; }
			get { return productName; }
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
		/// Состояние акцизной марки
		/// </summary>
		public EgaisReconciliationItemState ItemState {
			set { itemState = value; }
			get { return itemState; }
		}
		/// <summary>
		/// Данные обработки такси акцизных марок.
		/// </summary>
		public ICollection<EgaisReconciliationMarkHistoryItem> MarkHistoryItems {
			// Null means history was not loaded; an empty collection means none exists.
			set { markHistoryItems = value; }
			get { return markHistoryItems; }
		}
		/// <summary>
		/// Данные инвенторизации
		/// </summary>
		public ICollection<EgaisReconciliationInventoryItem> InventoryItems {
			// Null means inventory data was not loaded, not that the mark was absent from every
			// inventory.
			set { inventoryItems = value; }
			get { return inventoryItems; }
		}
	}
}
