using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
	/// Запись о факте аутентификации
	/// </summary>
	public interface IAuthData
	{
		/// <summary>
		/// Карта используемая для аутентификации
		/// </summary>
		Card Card { get; }

		/// <summary>
		/// Аутентифицированый пользователь
		/// </summary>
		IUser User { get; }

		/// <summary>
		/// Дополнительная информация для вывода
		/// </summary>
		string InfoText { get; }
	}


}
