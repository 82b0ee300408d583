using System;
using Brarovo.Framework.Data;


namespace Brarovo.Data {
	/// <summary>
	/// Задачи по отмене транзакции авторизации.
	/// </summary>
	[DataClass( "WeldelixVoidAuthorizationTask" )]
	public class WeldelixVoidAuthorizationTask : WeldelixTask {
		/// <summary>
		/// Номер карты
		/// </summary>
		private String cardNumber;

		/// <summary>
		/// Номер авторизации
		/// </summary>
		private int authId;

		/// <summary>
		/// Left empty for the RPC layer; the card number stays null and authId zero until set.
		/// </summary>
		[Obsolete( "Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only." )]
		public WeldelixVoidAuthorizationTask() {
		}

		/// <summary>
		/// Takes a card number string and an int authorization id, not a WeldelixCard.
		/// </summary>
		public WeldelixVoidAuthorizationTask( bool success, Guid? id, Guid? deviceId, WeldelixTerminalSettings terminalSettings, String cardNumber, int authId )
			: base( success, id, deviceId, terminalSettings ) {
			this.cardNumber = cardNumber;
			this.authId = authId;
		}

		/// <summary>
		/// Номер карты
		/// </summary>
		public String CardNumber {
			get { return cardNumber; }
			set { cardNumber = value; }
		}

		/// <summary>
		/// Номер авторизации
		/// </summary>
		public int AuthId {
			get { return authId; }
			set { authId = value; }
		}
	}
}
