using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Payment
{
	/// <summary>
	/// Основная информация о платежах.
	/// </summary>
	public interface IPaymentItemModel : IPaymentItemBaseModel
	{
		/// <summary>
		/// Вид платежа.
		/// </summary>
		PaymentKind Kind { get; }

		/// <summary>
		/// Сумма платежа в основной валюте.
		/// </summary>
		string MainCurrencySum { get; }

		/// <summary>
		/// Сумма платежа в дополнительной валюте.
		/// </summary>
		string AdditionalCurrencySum { get; }

		/// <summary>
		/// Краткое имя типа платежа.
		/// </summary>
		string ShortName { get; }
		
		/// <summary>
		/// Минимальная сумма платежа.
		/// </summary>
		decimal? MinSum { get; }

		/// <summary>
		/// Максимальная сумма платежа.
		/// </summary>
		decimal? MaxSum { get; }

		/// <summary>
		/// Платеж.
		/// </summary>
		IPaymentItem Item { get; }

		/// <summary>
		/// Тип платежа.
		/// </summary>
		IPaymentType Type { get; }

		/// <summary>
		/// Обновить информацию о платеже
		/// </summary>
		void Update();

		/// <summary>
		/// Обновить суммы платежей
		/// </summary>
		void UpdateSums();

		/// <summary>
		/// Признак возможности удалить платеж без его обработки
		/// </summary>
		/// <returns>Возможность удалить</returns>
		bool CanDeleteWithoutProcessing();
	}
}
