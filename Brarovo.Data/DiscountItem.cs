using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Информация о скидке, зафиксированной на блюда заказа.
	/// </summary>
	[DataClass("DiscountItem")]
	public class DiscountItem : Discount
	{
		protected DiscountItem() // Для RPC
		{
		}

		/// <summary>
		/// Passes every argument to Discount without adding state of its own.
		/// </summary>
		public DiscountItem(decimal? percent, AuthData authData, bool manual, DiscountType type, DiscountItemStatus status) : base(percent, authData, manual, type, status)
		{
		}

		public DiscountItem(bool manual) : base(manual)
		{
		}
	}
}
