using Brarovo.CashServer.Services.Api;
using IxteMex.Api.Data.View;

namespace IxteMex.Api.V10.Extensions
{
	/// <summary>
	/// Методы расширения для работы с данными карты
	/// </summary>
	internal static class CardInputResultExtensions
	{
		/// <summary>
		/// Конвертация в апи-данные ввода карты
		/// </summary>
		public static CardInputDialogResult ToApi(this CardInputResult card)
		{
			// No null check: a null card throws NullReferenceException.
			return new CardInputDialogResult(card.Track1, card.Track2, card.Track3, card.Secret);
		}
	}
}
