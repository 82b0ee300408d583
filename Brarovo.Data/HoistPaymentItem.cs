namespace Brarovo.Data
{
	/// <summary>
	/// Платеж Hoist-картой
	/// </summary>
	[Brarovo.Framework.Data.DataClass("HoistPaymentItem")]
	public class HoistPaymentItem : CardPaymentItem
	{
		#region Поля

		/// <summary>
		/// The card and terminal stay null when the id-only constructor is used.
		/// </summary>
		private HoistCard card;
		private string terminalID;

		#endregion

		#region Конструкторы

		/// <summary>Внутреннего пользования только. <b>Не используйте ни при каких обстоятельствах</b></summary>
		protected HoistPaymentItem()
		{
		}

		/// <summary>
		/// Создание полноценного объекта-копии
		/// </summary>
		public HoistPaymentItem(
			System.Guid id,
			PaymentItemStatus status,
			PaymentType type,
			bool prepay,
			decimal? amount,
			bool rollBackOnFinish,
			System.Guid? counteragentId,
			AuthCardInfo cardInfo,
			CardTransaction transaction,
			Cheque cheque,
			HoistCard card,
			string terminalID
		)
		:
			base(id,
			status,
			type,
			prepay,
			amount,
			rollBackOnFinish,
			counteragentId,
			cardInfo,
			transaction,
			cheque)
		{
			// The base class receives the shared payment data such as status, amount and
			// transaction; only the Hoist card and terminal are stored here.
			this.card = card;
			this.terminalID = terminalID;
		}

		/// <summary>
		/// Создание неполной копии со всеми обязательными полями. Остальные поля содержат null. В основном используется для замены id в init-копии
		/// </summary>
		public HoistPaymentItem(System.Guid id)
		:
			base(id)
		{
		}

		#endregion

		#region Свойства

		/// <summary>
		/// Карта Hoist
		/// </summary>
		public HoistCard Card
		{
			get { return card; }
			set { card = value; }
		}

		/// <summary>
		/// ID терминала
		/// </summary>
		public string TerminalID
		{
			get { return terminalID; }
			set { terminalID = value; }
		}

		#endregion
	}
}
