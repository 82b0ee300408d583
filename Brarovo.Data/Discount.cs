using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Информация обо всех типах скидки.
	/// </summary>
	[DataClass("Discount")]
	public class Discount : OrderSumCorrection
	{
		/// <summary>
		/// Kept for RPC; protected, so only subclasses and the framework build empty instances.
		/// </summary>
		protected Discount() // Для RPC
		{
		}

		/// <summary>
		/// All values go to the base class unchanged; a null percent is passed through.
		/// </summary>
		public Discount(decimal? percent, AuthData authData, bool manual, DiscountType type, DiscountItemStatus status) : base(percent, authData, manual, type, status)
		{
		}

		public Discount(bool manual) : base(manual)
		{
		}
	}
}
