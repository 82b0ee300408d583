using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Информация о скидке, зафиксированной по карте.
	/// </summary>
	[DataClass("DiscountCardItem")]
	public class DiscountCardItem : Discount
	{
		protected DiscountCardItem() // Для RPC
		{
		}

		public DiscountCardItem(decimal? percent, AuthData authData, bool manual, DiscountType type, DiscountItemStatus status, DiscountCard card) : base(percent, authData, manual, type, status)
		{
			// The card is stored without a null check.
			this.card = card;
		}

		public DiscountCardItem(bool manual) : base(manual)
		{
		}

		/// <summary>
		/// Карта
		/// </summary>
		public DiscountCard Card
		{
			get { return card; }
			set { card = value; }
		}

		private DiscountCard card;

		/// <summary>
		/// Использованная карта.
		/// Значение имеет смысл только для комбок.
		/// Этой карты не существует в базе данных.
		/// </summary>
		public Card RolledCard
		{
			get { return rolledCard; }
			set { rolledCard = value; }
		}

		/// <summary>
		/// Not set by any constructor; it stays null unless assigned.
		/// </summary>
		private Card rolledCard;
	}
}
