namespace Brarovo.Data
{
	/// <summary>
	/// Карта для ресторанов при гостиницах
	/// </summary>
	[Brarovo.Framework.Data.DataClass("HoistCard")]
	public class HoistCard : BaseCard
	{
		#region Поля

		/// <summary>
		/// Nothing validates the room number, so null and empty are both accepted and stored.
		/// </summary>
		private string roomNumber;

		#endregion

		#region Конструкторы

		/// <summary>Внутреннего пользования только. <b>Не используйте ни при каких обстоятельствах</b></summary>
		[System.Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public HoistCard()
		{
		}

		/// <summary>
		/// Создание полноценного объекта-копии
		/// </summary>
		public HoistCard(
			string roomNumber
		)
		{
			// The room number is the only state this type adds to BaseCard, and it is stored as
			// given.
			this.roomNumber = roomNumber;
		}

		#endregion

		#region Свойства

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
