/*
 * Task asking for a transaction on a Weldelix card to be voided. It pairs the card with the int id
 * of the transaction to annul and passes the success flag, ids and terminal settings to
 * WeldelixTask. After the parameterless RPC constructor, the card is null and voidedTransactionId
 * is 0, and both stay so until set through their properties. Being an int, the id cannot use null
 * to signal absence.
 */
using System;
using Brarovo.Framework.Data;


namespace Brarovo.Data {
	/// <summary>
	/// Задача для аннулирования транзакции по "Пластик-карте".
	/// </summary>
	[DataClass( "WeldelixVoidTransactionTask" )]
	public class WeldelixVoidTransactionTask : WeldelixTask {
		/// <summary>
		/// Пластик-карта
		/// </summary>
		private WeldelixCard card;

		/// <summary>
		/// Аннулируемая транзакция
		/// </summary>
		private int voidedTransactionId;

		[Obsolete( "Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only." )]
		public WeldelixVoidTransactionTask() {
		}

		public WeldelixVoidTransactionTask( bool success, Guid? id, Guid? deviceId, WeldelixTerminalSettings terminalSettings, WeldelixCard card, int voidedTransactionId )
			: base( success, id, deviceId, terminalSettings ) {
			this.card = card;
			this.voidedTransactionId = voidedTransactionId;
		}

		/// <summary>
		/// Пластик-карта
		/// </summary>
		public WeldelixCard Card {
			get { return card; }
			set { card = value; }
		}

		/// <summary>
		/// Аннулируемая транзакция
		/// </summary>
		public int VoidedTransactionId {
			get { return voidedTransactionId; }
			set { voidedTransactionId = value; }
		}
	}
}
