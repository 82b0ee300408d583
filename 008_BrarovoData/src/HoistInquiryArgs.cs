namespace Brarovo.Data
{
	/// <summary>
	/// Класс-контейнер для входных параметров запроса InquiryCardInfo к Hoist-серверу
	/// </summary>
	[Brarovo.Framework.Data.DataClass("HoistInquiryArgs")]
	public class HoistInquiryArgs
	{
		#region Поля

		/// <summary>
		/// Any of these may be null, since neither constructor checks its arguments.
		/// </summary>
		private string terminalID;
		private HoistCard hoistCard;
		private System.DateTime? timestamp;

		#endregion

		#region Конструкторы

		/// <summary> Конструктор-копия. Внутреннего пользования только. <b>Не используйте ни при каких обстоятельствах!</b> </summary>
		protected HoistInquiryArgs()
		{
		}

		/// <summary> Создание полноценного объекта-копии </summary>
		public HoistInquiryArgs(
			string terminalID,
			HoistCard hoistCard,
			System.DateTime? timestamp
		)
		{
			// The inquiry carries only a terminal, a card and a request time; the server's answer
			// comes back in HoistInquiryResult.
			this.terminalID = terminalID;
			this.hoistCard = hoistCard;
			this.timestamp = timestamp;
		}

		#endregion

		#region Свойства

		/// <summary> ID терминала </summary>
		public string TerminalID
		{
			get { return terminalID; }
			set { terminalID = value; }
		}

		/// <summary> Hoist-карта </summary>
		public HoistCard HoistCard
		{
			get { return hoistCard; }
			set { hoistCard = value; }
		}

		/// <summary> Время создания запроса </summary>
		public System.DateTime? Timestamp
		{
			get { return timestamp; }
			set { timestamp = value; }
		}

		#endregion
	}
}
