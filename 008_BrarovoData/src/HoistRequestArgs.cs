namespace Brarovo.Data
{
	/// <summary>
	/// Класс-контейнер для входных параметров запроса к Hoist-серверу
	/// </summary>
	[Brarovo.Framework.Data.DataClass("HoistRequestArgs")]
	public class HoistRequestArgs
	{
		#region Поля

		private HoistCard hoistCard;
		/// <summary>
		/// The list is created with the object and is never replaced, so callers add transactions
		/// to it in place and it is never null.
		/// </summary>
		[Brarovo.Framework.Data.NotNullField]
		[Brarovo.Framework.Data.HasDefaultValue]
		private readonly System.Collections.Generic.List<HoistTransaction> transactions = new System.Collections.Generic.List<HoistTransaction>();

		#endregion

		#region Конструкторы

		/// <summary> Конструктор-копия. Внутреннего пользования только. <b>Не используйте ни при каких обстоятельствах!</b> </summary>
		protected HoistRequestArgs()
		{
		}

		/// <summary> Создание полноценного объекта-копии </summary>
		public HoistRequestArgs(
			HoistCard hoistCard
		)
		{
			// Transactions are not part of the constructor; they have to be added to the list
			// afterwards.
			this.hoistCard = hoistCard;
		}

		#endregion

		#region Свойства

		/// <summary> Hoist-карта </summary>
		public HoistCard HoistCard
		{
			get { return hoistCard; }
			set { hoistCard = value; }
		}

		/// <summary> Транзакции </summary>
		public System.Collections.Generic.List<HoistTransaction> Transactions
		{
			// There is no setter, so the list keeps the same instance for the object's whole life.
			get { return transactions; }
		}

		#endregion
	}
}
