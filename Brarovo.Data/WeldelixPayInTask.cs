using System;
using Brarovo.Framework.Data;


namespace Brarovo.Data {
	/// <summary>
	/// Задача для оплаты с "Пластик-карты".
	/// </summary>
	[DataClass( "WeldelixPayInTask" )]
	public class WeldelixPayInTask : WeldelixTask {
		/// <summary>
		/// Пластик-карта
		/// </summary>
		private WeldelixCard card;

		/// <summary>
		/// Сумма для зачисления
		/// </summary>
		private Decimal? sum;

		/// <summary>
		/// Left empty for the RPC layer, which builds the object and then fills fields itself; card
		/// and sum stay null until set.
		/// </summary>
		[Obsolete( "Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only." )]
		public WeldelixPayInTask() {
		}

		/// <summary>
		/// The base receives success, id, deviceId and terminalSettings; only card and the amount
		/// to credit are stored here.
		/// </summary>
		public WeldelixPayInTask( bool success, Guid? id, Guid? deviceId, WeldelixTerminalSettings terminalSettings, WeldelixCard card, Decimal? sum )
			: base( success, id, deviceId, terminalSettings ) {
			this.card = card;
			this.sum = sum;
		}

		/// <summary>
		/// Пластик-карта
		/// </summary>
		public WeldelixCard Card {
			get { return card; }
			set { card = value; }
		}

		/// <summary>
		/// Сумма для зачисления
		/// </summary>
		public Decimal? Sum {
			get { return sum; }
			set { sum = value; }
		}
	}
}
