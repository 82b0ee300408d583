namespace Brarovo.Data
{
	/// <summary>
	/// Класс-контейнер для результата ответа InquiryCardInfo от Hoist-сервреа
	/// </summary>
	[Brarovo.Framework.Data.DataClass("HoistInquiryResult")]
	public class HoistInquiryResult : HoistResultBase
	{
		#region Поля

		/// <summary>
		/// These fields sit beside the status and text kept by HoistResultBase; all three may be
		/// null.
		/// </summary>
		private System.DateTime? timestamp;
		private string terminalID;
		private string name;

		#endregion

		#region Конструкторы

		/// <summary> Конструктор-копия. Внутреннего пользования только. <b>Не используйте ни при каких обстоятельствах!</b> </summary>
		protected HoistInquiryResult()
		{
		}

		/// <summary> Создание полноценного объекта-копии </summary>
		public HoistInquiryResult(
			bool operationStatus,
			string operationDescr,
			string operationDetails,
			System.DateTime? timestamp,
			string terminalID,
			string name
		)
		:
			base(operationStatus,
			operationDescr,
			operationDetails)
		{
			// The base constructor stores status, description and details before the fields
			// specific to this result are set.
			this.timestamp = timestamp;
			this.terminalID = terminalID;
			this.name = name;
		}

		#endregion

		#region Свойства

		/// <summary> Время создания ответа </summary>
		public System.DateTime? Timestamp
		{
			get { return timestamp; }
			set { timestamp = value; }
		}

		/// <summary> ID терминала </summary>
		public string TerminalID
		{
			get { return terminalID; }
			set { terminalID = value; }
		}

		/// <summary> Название карты </summary>
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		#endregion
	}
}
