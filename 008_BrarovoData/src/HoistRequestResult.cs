namespace Brarovo.Data
{
	/// <summary>
	/// Класс-контейнер для результата ответа от Hoist-сервреа
	/// </summary>
	[Brarovo.Framework.Data.DataClass("HoistRequestResult")]
	public class HoistRequestResult : HoistResultBase
	{
		#region Поля

		/// <summary>
		/// Summa is nullable, so a response without an amount gives null rather than 0.
		/// </summary>
		private string terminalID;
		private System.DateTime? timestamp;
		private decimal? summa;

		#endregion

		#region Конструкторы

		/// <summary> Конструктор-копия. Внутреннего пользования только. <b>Не используйте ни при каких обстоятельствах!</b> </summary>
		protected HoistRequestResult()
		{
		}

		/// <summary> Создание полноценного объекта-копии </summary>
		public HoistRequestResult(
			bool operationStatus,
			string operationDescr,
			string operationDetails,
			string terminalID,
			System.DateTime? timestamp,
			decimal? summa
		)
		:
			base(operationStatus,
			operationDescr,
			operationDetails)
		{
			// Status and texts go to HoistResultBase, and the fields specific to this response
			// follow.
			this.terminalID = terminalID;
			this.timestamp = timestamp;
			this.summa = summa;
		}

		#endregion

		#region Свойства

		/// <summary> ID терминала </summary>
		public string TerminalID
		{
			get { return terminalID; }
			set { terminalID = value; }
		}

		/// <summary> Время создания ответа </summary>
		public System.DateTime? Timestamp
		{
			get { return timestamp; }
			set { timestamp = value; }
		}

		/// <summary> Результирующая сумма по карте </summary>
		public decimal? Summa
		{
			get { return summa; }
			set { summa = value; }
		}

		#endregion
	}
}
