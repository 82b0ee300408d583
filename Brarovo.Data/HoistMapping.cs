namespace Brarovo.Data
{
	/// <summary>
	/// Привязать карты типа Hoist к департаментам
	/// </summary>

	[Brarovo.Framework.Data.RootEntity]
	[Brarovo.Framework.Data.DataClass("HoistMapping")]
	public class HoistMapping : CardProcessingMapping
	{
		/// <summary>Internal use only. <b>Don't use it at any circumstances</b></summary>
		protected HoistMapping()
		{
		}

		/// <summary>
		/// Создание полноценного объекта-копии
		/// </summary>
		public HoistMapping(
			System.Guid id,
			LocalizableValue name
		)
		:
			base(id,
			name)
		{
		}
	}
}
