using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Статус товара в инвентаризации
	/// </summary> 
	[DataClass("InventoryItemStatus")]
    public enum InventoryItemStatus
    {
		/// <summary>
		/// Values are fixed integers shared across the contract; do not renumber.
		/// </summary>
		NEW = 0,
		SAVE = 1,
		RECALC = 2,
		NEW_FOR_RECALC = 3,
		NEW_CLEAR = 4,
	}
}
