using System;
using Brarovo.Framework.Data;


namespace Brarovo.Data {
	/// <summary>
	/// Задача для замены "Пластик-карты".
	/// </summary>
	[DataClass( "WeldelixReplaceCardTask" )]
	public class WeldelixReplaceCardTask : WeldelixTask {
		/// <summary>
		/// Заменяемый номер карты
		/// </summary>
		private String cardNumber;

		/// <summary>
		/// Новый номер карты
		/// </summary>
		private WeldelixCard newCard;

		/// <summary>
		/// Left empty for the RPC layer; both the old number and the new card stay null until set.
		/// </summary>
		[Obsolete( "Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only." )]
		public WeldelixReplaceCardTask() {
		}

		/// <summary>
		/// The card being replaced is given only by its number string, while the replacement comes
		/// as a full WeldelixCard object.
		/// </summary>
		public WeldelixReplaceCardTask( bool success, Guid? id, Guid? deviceId, WeldelixTerminalSettings terminalSettings, String cardNumber, WeldelixCard newCard )
			: base( success, id, deviceId, terminalSettings ) {
			this.cardNumber = cardNumber;
			this.newCard = newCard;
		}

		/// <summary>
		/// Заменяемый номер карты
		/// </summary>
		public String CardNumber {
			get { return cardNumber; }
			set { cardNumber = value; }
		}

		/// <summary>
		/// Новый номер карты
		/// </summary>
		public WeldelixCard NewCard {
			get { return newCard; }
			set { newCard = value; }
		}
	}
}
