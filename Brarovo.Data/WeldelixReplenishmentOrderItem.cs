/*
 * Order item for topping up a Weldelix card, adding the card being replenished to the fields a
 * WeldelixOrderItem holds. The long constructor forwards sixteen shared order values to the base
 * in order and keeps only the card. The id-only constructor leaves the card null until Card is
 * assigned.
 */
using System;
using Brarovo.Framework.Data;


namespace Brarovo.Data {
	/// <summary>
	/// Позиция заказа для пополнения "Пластик-карты".
	/// </summary>
	[DataClass( "WeldelixReplenishmentOrderItem" )]
	public class WeldelixReplenishmentOrderItem : WeldelixOrderItem {
		/// <summary>
		/// Пластик-карта
		/// </summary>
		private WeldelixCard card;

		protected WeldelixReplenishmentOrderItem() {
		}

		public WeldelixReplenishmentOrderItem( Guid id, Product dish, Decimal? amount, Decimal? fixedPrice, OrderDeletionMethod delMethod, RemovalType removalType, OrderItemStatus status, CookingCourse cookingCourse, bool delivered, bool printed, DateTime? cookingStartTime, OrderGuest guest, Decimal? price, PaymentSystem paymentSystem, CardTransaction transaction, Cheque cheque, WeldelixCard card )
			: base( id, dish, amount, fixedPrice, delMethod, removalType, status, cookingCourse, delivered, printed, cookingStartTime, guest, price, paymentSystem, transaction, cheque ) {
			this.card = card;
		}

		/// <summary>
		/// Card stays null after this constructor, so code that fills the item after creation has
		/// to set it through the property.
		/// </summary>
		public WeldelixReplenishmentOrderItem( Guid id )
			: base( id ) {
		}

		/// <summary>
		/// Пластик-карта
		/// </summary>
		public WeldelixCard Card {
			get { return card; }
			set { card = value; }
		}
	}
}
