using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Reserves
{
	/// <summary>
	/// Предоставляет доступ к доступным данным о резервах и банкетах в текущем банкетно-резервном дне.
	/// </summary>
	public interface ICurrentDateReservesModel : IReservesInTimeWindowModelBase
	{
		/// <summary>
		/// Возвращает список резервов, для которых запланированные на сегодня напоминания об их скором начале, еще не были показаны пользователю.
		/// </summary>
		IReadOnlyObservableCollection<IReserveModel> ReservesForNotification { get; }

		/// <summary>
		/// Количество резервов.
		/// </summary>
		int ReservesCount { get; }
	}
}
