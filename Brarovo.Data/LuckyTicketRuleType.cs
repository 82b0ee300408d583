using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Правило расчета выигрыша при срабатывании счастливого билета
	/// </summary> 
	[DataClass("LuckyTicketRuleType")]
    public enum LuckyTicketRuleType
    {
		/// <summary> множитель </summary> 
		MULTIPLICATION = 0,
		/// <summary> фиксированная сумма </summary> 
		FIXED = 1,
	}
}
