using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Способ выплаты при срабатывании счастливого билета
	/// </summary> 
	[DataClass("LuckyTicketPaymentMethod")]
    public enum LuckyTicketPaymentMethod
    {
		/// <summary> на кредит-счет </summary> 
		CREDIT = 0,
		/// <summary> бонусные баллы </summary> 
		POINTS = 1,
	}
}
