using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	/// <summary>
	/// [JSON] Элемент позиции элемента документа о сверке с остатками.
	/// </summary>
	[DataClass("EgaisReconciliationInventoryItem")]
	public class EgaisReconciliationInventoryItem {
		/// <summary>
		/// Идентификатор инвенторизации
		/// </summary>
		private Guid? inventoryId;
		/// <summary>
		/// Номер инвенторизации
		/// </summary>
		private string inventoryNumber;
		/// <summary>
		/// Дата инвенторизации
		/// </summary>
		private DateTime? inventoryDate;
		/// <summary>
		/// Объем по инвенторизации (мл)
		/// </summary>
		private int? inventoryVolume;

		/// <summary>Protected constructor only for deserializing, don't use it for creation</summary>
		protected EgaisReconciliationInventoryItem() {}

		// full constructor
		public EgaisReconciliationInventoryItem(Guid? inventoryId, string inventoryNumber, DateTime? inventoryDate, int? inventoryVolume) {
			// All fields are nullable, so a partial inventory record is representable; nothing is
			// validated.
			this.inventoryId = inventoryId;
			this.inventoryNumber = inventoryNumber;
			this.inventoryDate = inventoryDate;
			// Volume is in millilitres; null means no volume recorded, as opposed to 0.
			this.inventoryVolume = inventoryVolume;
		}
		/// <summary>
		/// Идентификатор инвенторизации
		/// </summary>
		public Guid? InventoryId {
			set { inventoryId = value; }
			get { return inventoryId; }
		}
		/// <summary>
		/// Номер инвенторизации
		/// </summary>
		public string InventoryNumber {
			set { inventoryNumber = value; }
			get { return inventoryNumber; }
		}
		/// <summary>
		/// Дата инвенторизации
		/// </summary>
		public DateTime? InventoryDate {
			set { inventoryDate = value; }
			get { return inventoryDate; }
		}
		/// <summary>
		/// Объем по инвенторизации (мл)
		/// </summary>
		public int? InventoryVolume {
			set { inventoryVolume = value; }
			get { return inventoryVolume; }
		}
	}
}
