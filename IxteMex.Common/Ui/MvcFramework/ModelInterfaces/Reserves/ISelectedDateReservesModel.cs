using System;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Reserves
{
	/// <summary>
	/// Модель бронирований за выбранную дату
	/// </summary>
	public interface ISelectedDateReservesModel : IReservesInTimeWindowModelBase
	{
		/// <summary>
		/// Отфильтрованные бронирования для отображения
		/// </summary>
		IReadOnlyObservableCollection<IReserveModel> FilteredReserves { get; }

		/// <summary>
		/// Поисковая строка
		/// </summary>
		string FilterSearchString { get; set; }

		/// <summary>
		/// Показать интервал вместо одного дня
		/// </summary>
		bool ShowReservesForPeriod { get; set; }

		/// <summary>
		/// Тип бронирования отображаемых на форме
		/// </summary>
		ReserveFilterCriterion SelectedOrderTypeFilter { get; set; }

		/// <summary>
		/// Количество с статусом "Новое"
		/// </summary>
		int NewCount { get; }

		/// <summary>
		/// Количество начатых, но еще не открытых
		/// </summary>
		int StartedCount { get; }

		/// <summary>
		/// Количество с открытием стола
		/// </summary>
		int CookingStartedCount { get; }

		/// <summary>
		/// Количество с опозданиием
		/// </summary>
		int GuestsLateCount { get; }

		/// <summary>
		/// Количество с статусом "Исполнено"
		/// </summary>
		int ConductedCount { get; }

		/// <summary>
		/// Количество с статусом "Закрыто"
		/// </summary>
		int ClosedCount { get; }

		/// <summary>
		/// Отображать "Новые" брони
		/// </summary>
		bool ShowNew { get; set; }

		/// <summary>
		/// Отображать брони с заказом без открыача, но которые уже начаты
		/// </summary>
		bool ShowStarted { get; set; }

		/// <summary>
		/// Отображать брони с заказом без открыача, столы открыты
		/// </summary>
		bool ShowCookingStarted { get; set; }

		/// <summary>
		/// Отображать просроченные брони (с опозданиием)
		/// </summary>
		bool ShowGuestLate { get; set; }

		/// <summary>
		/// Отображать закрытые со статусом "Исполнено" брони
		/// </summary>
		bool ShowConducted { get; set; }

		/// <summary>
		/// Отображать закрытые с статусом "Закрыто" брони
		/// </summary>
		bool ShowClosed { get; set; }
	}

	/// <summary>
	/// Статус брони по времени
	/// </summary>
	public enum ReserveTimeStatus
	{
		/// <summary>
		/// Времени хватает
		/// </summary>
		EnoughTime,
		/// <summary>
		/// Времени почти впритык
		/// </summary>
		NotMuchTime,
		/// <summary>
		/// Пора готовить столик
		/// </summary>
		TimeToPrepareTable,
		/// <summary>
		/// Время вышло, новое время, на которое необходимо сдвинуть бронь ещё не назначено
		/// </summary>
		Overtime,
		/// <summary>
		/// The reserve is set for an exact time (the reserve editor takes its time as the earliest
		/// it offers); added after the existing members, the number is a choice
		/// </summary>
		Exact = 4
	}

	/// <summary>
	/// Тип брони
	/// </summary>
	[Flags]
	public enum ReserveType
	{
		/// <summary>
		/// Бронирование
		/// </summary>
		Reserve = 0x1,
		/// <summary>
		/// Банкет
		/// </summary>
		Banquet = 0x2
	}

	/// <summary>
	/// Критерий выборки
	/// </summary>
	[Flags]
	public enum ReserveFilterCriterion
	{
		/// <summary>
		/// Бронирование
		/// </summary>
		TypeReserve = 0x1,
		/// <summary>
		/// Банкет
		/// </summary>
		TypeBanquet = 0x2,
		/// <summary>
		/// Актуальные
		/// </summary>
		StatusActive = 0x4,
		/// <summary>
		/// Неактуальные
		/// </summary>
		StatusInactive = 0x8,
		/// <summary>
		/// Все типы
		/// </summary>
		AllTypes = TypeReserve | TypeBanquet,
		/// <summary>
		/// Все статусы
		/// </summary>
		AllStatuses = StatusActive | StatusInactive,
		/// <summary>
		/// Все типы и статусы
		/// </summary>
		AllTypesAndStatuses = AllTypes | AllStatuses
	}
}
