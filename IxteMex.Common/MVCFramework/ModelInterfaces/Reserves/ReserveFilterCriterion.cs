using System;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Reserves
{
	/// <summary>
	/// Фильтр резервов и банкетов.
	/// </summary>
	[Flags]
	public enum ReserveFilterCriterion
	{
		/// <summary>
		/// Резерв.
		/// </summary>
		TypeReserve = 1,
		/// <summary>
		/// Банкет.
		/// </summary>
		TypeBanquet = 2,
		/// <summary>
		/// Активный.
		/// </summary>
		StatusActive = 4,
		/// <summary>
		/// Неактивный.
		/// </summary>
		StatusInactive = 8,
		/// <summary>
		/// Все типы.
		/// </summary>
		AllTypes = TypeReserve | TypeBanquet,
		/// <summary>
		/// Все статусы.
		/// </summary>
		AllStatuses = StatusActive | StatusInactive,
		/// <summary>
		/// Все резервы и банкеты.
		/// </summary>
		AllTypesAndStatuses = TypeReserve | TypeBanquet | StatusActive | StatusInactive
	}
}
