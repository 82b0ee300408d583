namespace Brarovo.Data
{
	/// <summary>
	/// Транзакция по Hoist карте
	/// </summary>
	[Brarovo.Framework.Data.DataClass("HoistCardTransaction")]
	public class HoistCardTransaction : CardTransaction
	{
		#region Поля

		/// <summary>
		/// Both fields stay null when the short (id, date) constructor is used, so readers must
		/// allow for a missing card and time.
		/// </summary>
		private HoistCard hoistCard;
		private System.DateTime? hoistOperationTime;

		#endregion

		#region Конструкторы

		/// <summary>Внутреннего пользования только. <b>Не используйте ни при каких обстоятельствах</b></summary>
		[System.Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public HoistCardTransaction()
		{
		}

		/// <summary>
		/// Создание полноценного объекта-копии
		/// </summary>
		public HoistCardTransaction(
			System.Guid id,
			DepartmentEntity department,
			System.DateTime date,
			PaymentSystem paymentSystem,
			CardTransactionType type,
			decimal? sum,
			bool? executed,
			bool? accepted,
			bool? verified,
			System.Guid? originalTransactionId,
			HoistCard hoistCard,
			System.DateTime? hoistOperationTime
		)
		:
			base(id,
			department,
			date,
			paymentSystem,
			type,
			sum,
			executed,
			accepted,
			verified,
			originalTransactionId)
		{
			// Only the Hoist-specific fields are set here; everything shared with other card
			// transactions goes to the base constructor.
			this.hoistCard = hoistCard;
			this.hoistOperationTime = hoistOperationTime;
		}

		/// <summary>
		/// Создание неполной копии со всеми обязательными полями. Остальные поля содержат null. В основном используется для замены id в init-копии
		/// </summary>
		public HoistCardTransaction(System.Guid id, System.DateTime date) : base(id, date)
		{
		}

		#endregion

		#region Свойства

		/// <summary>
		/// Карта Hoist
		/// </summary>
		public HoistCard HoistCard
		{
			get { return hoistCard; }
			set { hoistCard = value; }
		}

		/// <summary>
		/// Время последней транзакции на карте
		/// </summary>
		public System.DateTime? HoistOperationTime
		{
			get { return hoistOperationTime; }
			set { hoistOperationTime = value; }
		}

		#endregion
	}
}
