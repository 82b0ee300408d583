namespace Brarovo.Data
{
	/// <summary>
	/// Транзакция по карте BraratroCard51
	/// </summary>
	[Brarovo.Framework.Data.DataClass("BraratroCard51Transaction")]
	public class BraratroCard51Transaction : CardTransaction
	{
		#region Поля

		/// <summary>
		/// The credential is a free string and stays null when the short (id, date) constructor is
		/// used.
		/// </summary>
		private string credential;

		#endregion

		#region Конструкторы

		/// <summary>Внутреннего пользования только. <b>Не используйте ни при каких обстоятельствах</b></summary>
		/// <remarks>На самом деле конструктор тоже публичный (нужно, чтобы его Catel видел), но использовать просьба только в базе данных.</remarks>
		[System.Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public BraratroCard51Transaction()
		{
		}

		/// <summary>
		/// Создание полноценного объекта-копии
		/// </summary>
		public BraratroCard51Transaction(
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
			string credential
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
			// Only the credential is added on top of the base transaction data.
			this.credential = credential;
		}

		/// <summary>
		/// Создание неполной копии со всеми обязательными полями. Остальные поля содержат null. В основном используется для замены id в init-копии
		/// </summary>
		public BraratroCard51Transaction(System.Guid id, System.DateTime date) : base(id, date)
		{
		}

		#endregion

		#region Свойства

		/// <summary>
		/// Учетные данные владельце карты
		/// </summary>
		public string Credential
		{
			get { return credential; }
			set { credential = value; }
		}

		#endregion
	}
}
