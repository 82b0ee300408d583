using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Reserves
{
	/// <summary>
	/// Модель брони за текущую дату.
	/// </summary>
	public interface ICurrentDateReservesModel : IReservesInTimeWindowModelBase
	{
		/// <summary>
		/// Бронирования до наступления которых осталось не более часа
		/// </summary>
		IReadOnlyObservableCollection<IReserveModel> ReservesForNotification { get; }

		/// <summary>
		/// Возвращает число бронирований
		/// </summary>
		int ReservesCount { get; }
	}
}
