namespace Brarovo.Data
{
	/// <summary>
	/// Сущность транзакции по карте Hoist
	/// </summary>
	[Brarovo.Framework.Data.DataClass("HoistTransaction")]
	public class HoistTransaction
	{
		#region Поля

		/// <summary>
		/// This is a plain data class with no validation; any field may be null.
		/// </summary>
		private HoistCard hoistCard;
		private string terminalID;
		private decimal? sum;
		private System.DateTime? hoistOperationTime;

		#endregion

		#region Конструкторы

		/// <summary>Для внутреннего использования в RPC</summary>
		public HoistTransaction()
		{
		}

		/// <summary>Создание хранимой копии</summary>
		public HoistTransaction(
			HoistCard hoistCard,
			string terminalID,
			decimal? sum,
			System.DateTime? hoistOperationTime
		)
		{
			// Arguments are stored as given, and a null sum means no amount was set, not zero.
			this.hoistCard = hoistCard;
			this.terminalID = terminalID;
			this.sum = sum;
			this.hoistOperationTime = hoistOperationTime;
		}

		#endregion

		#region Свойства

		/// <summary>
		/// Карта которая задействована в операции
		/// </summary>
		public HoistCard HoistCard
		{
			get { return hoistCard; }
			set { hoistCard = value; }
		}

		/// <summary>
		/// Идентификатор терминала
		/// </summary>
		public string TerminalID
		{
			get { return terminalID; }
			set { terminalID = value; }
		}

		/// <summary>
		/// Сумма транзакции. Принятые дробные разделители: <tt>. ,</tt>.
		/// </summary>
		public decimal? Sum
		{
			get { return sum; }
			set { sum = value; }
		}

		/// <summary>
		/// Время транзакции
		/// </summary>
		public System.DateTime? HoistOperationTime
		{
			get { return hoistOperationTime; }
			set { hoistOperationTime = value; }
		}

		#endregion
	}
}
