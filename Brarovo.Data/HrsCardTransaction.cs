namespace Brarovo.Data
{
	/// <summary>
	/// Транзакция по скидочной HRS-карте
	/// </summary>
	[Brarovo.Framework.Data.DataClass("HrsCardTransaction")]
	public class HrsCardTransaction : CardTransaction
	{
		#region Поля

		/// <summary>
		/// All three guest fields are free strings and stay null when the short (id, date)
		/// constructor is used.
		/// </summary>
		private string guestName;
		private string guestHrsIdentifier;
		private string roomNumber;

		#endregion

		#region Конструкторы

		/// <summary>Внутреннего пользования только. <b>Не используйте ни при каких обстоятельствах</b></summary>
		protected HrsCardTransaction()
		{
		}

		/// <summary>
		/// Создание полноценного объекта-копии
		/// </summary>
		public HrsCardTransaction(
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
			string guestName,
			string guestHrsIdentifier,
			string roomNumber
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
			// Only the guest data belongs to this type; the shared transaction data goes to the
			// base.
			this.guestName = guestName;
			this.guestHrsIdentifier = guestHrsIdentifier;
			this.roomNumber = roomNumber;
		}

		/// <summary>
		/// Создание неполной копии со всеми обязательными полями. Остальные поля содержат null. В основном используется для замены id в init-копии
		/// </summary>
		public HrsCardTransaction(System.Guid id, System.DateTime date) : base(id, date)
		{
		}

		#endregion

		#region Свойства

		/// <summary>
		/// Имя гостя
		/// </summary>
		public string GuestName
		{
			get { return guestName; }
			set { guestName = value; }
		}

		/// <summary>
		/// Идентификатор гостя (wocuid)
		/// </summary>
		public string GuestHrsIdentifier
		{
			get { return guestHrsIdentifier; }
			set { guestHrsIdentifier = value; }
		}

		/// <summary>
		/// Номер комнаты
		/// </summary>
		public string RoomNumber
		{
			get { return roomNumber; }
			set { roomNumber = value; }
		}

		#endregion
	}
}
