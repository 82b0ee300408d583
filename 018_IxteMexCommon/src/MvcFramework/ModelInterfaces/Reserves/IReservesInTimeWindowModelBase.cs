using System;
using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Reserves
{
	/// <summary>
	/// Предоставляет данные о резервах и банкетах в заданном временном диапазоне.
	/// </summary>
	public interface IReservesInTimeWindowModelBase : IDisposable
	{
		/// <summary>
		/// Возвращает начало интересуемого временного диапазона.
		/// </summary>
		DateTime DateFrom { get; }

		/// <summary>
		/// Возвращает конец интересуемого временного диапазона.
		/// </summary>
		DateTime DateTo { get; }

		/// <summary>
		/// Возвращает набор резервов.
		/// </summary>
		IReadOnlyObservableCollection<IReserveModel> Reserves { get; }

		/// <summary>
		/// Устанавливает временной интервал.
		/// </summary>
		/// <param name="dateFrom">Дата начала.</param>
		/// <param name="dateTo">Дата окончания.</param>
		void SetInterval(DateTime dateFrom, DateTime dateTo);
	}
}
