using System;
using Brarovo.Framework.Data;


namespace Brarovo.Data {
	/// <summary>
	/// Задача для оплаты по "Пластик-карте".
	/// </summary>
	[DataClass( "WeldelixPayOutTask" )]
	public class WeldelixPayOutTask : WeldelixTask {
		/// <summary>
		/// Пластик-карта
		/// </summary>
		private WeldelixCard card;

		/// <summary>
		/// Сумма для списания
		/// </summary>
		private Decimal? sum;

		/// <summary>
		/// Left empty for the RPC layer; card and sum stay null until the deserializer or a setter
		/// fills them.
		/// </summary>
		[Obsolete( "Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only." )]
		public WeldelixPayOutTask() {
		}

		/// <summary>
		/// Same shape as the top-up task, but sum here is the amount to write off the card.
		/// </summary>
		public WeldelixPayOutTask( bool success, Guid? id, Guid? deviceId, WeldelixTerminalSettings terminalSettings, WeldelixCard card, Decimal? sum )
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
		/// Сумма для списания
		/// </summary>
		public Decimal? Sum {
			get { return sum; }
			set { sum = value; }
		}
	}
}
