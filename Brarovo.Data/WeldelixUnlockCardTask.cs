/*
 * Task asking for a Weldelix card to be unlocked. It carries the card in addition to the success
 * flag, ids and terminal settings that the WeldelixTask base holds. The parameterless RPC
 * constructor leaves card null until Card is assigned.
 */
using System;
using Brarovo.Framework.Data;


namespace Brarovo.Data {
	/// <summary>
	/// Задача для разблокировки "Пластик-карты".
	/// </summary>
	[DataClass( "WeldelixUnlockCardTask" )]
	public class WeldelixUnlockCardTask : WeldelixTask {
		/// <summary>
		/// Пластик-карта
		/// </summary>
		private WeldelixCard card;

		[Obsolete( "Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only." )]
		public WeldelixUnlockCardTask() {
		}

		public WeldelixUnlockCardTask( bool success, Guid? id, Guid? deviceId, WeldelixTerminalSettings terminalSettings, WeldelixCard card )
			: base( success, id, deviceId, terminalSettings ) {
			this.card = card;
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
