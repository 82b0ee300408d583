/*
 * Card payment item that also records which Weldelix card paid. The long constructor passes every
 * shared payment field to CardPaymentItem and keeps only the card. The id-only constructor leaves
 * the card null, so code reading Card must allow for null until the property is set.
 */
using System;
using Brarovo.Framework.Data;


namespace Brarovo.Data {
	/// <summary>
	/// Оплата по Пластик-карте.
	/// </summary>
	[DataClass( "WeldelixPaymentItem" )]
	public class WeldelixPaymentItem : CardPaymentItem {
		/// <summary>
		/// Пластик-карта
		/// </summary>
		private WeldelixCard card;

		protected WeldelixPaymentItem() {
		}

		public WeldelixPaymentItem( Guid id, PaymentItemStatus status, PaymentType type, bool prepay, Decimal? amount, bool rollBackOnFinish, Guid? counteragentId, AuthCardInfo cardInfo, CardTransaction transaction, Cheque cheque, WeldelixCard card )
			: base( id, status, type, prepay, amount, rollBackOnFinish, counteragentId, cardInfo, transaction, cheque ) {
			this.card = card;
		}

		public WeldelixPaymentItem( Guid id )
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
