using System;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Reserves
{
	/// <summary>
	/// Базовый класс модели брони. Содержит определенный интервал дат и их бронирования.
	/// </summary>
	public interface IReservesInTimeWindowModelBase : IDisposable
	{
		/// <summary>
		/// Перечень элементов, попадающих во временной интервал
		/// </summary>
		IReadOnlyObservableCollection<IReserveModel> Reserves { get; }

		/// <summary>
		/// Задать временной интервал, определив начальную и конечную дату
		/// </summary>
		void SetInterval(DateTime dateFrom, DateTime dateTo);

		/// <summary>
		/// Начало временного интервала.
		/// </summary>
		DateTime DateFrom { get; }
		
		/// <summary>
		/// Конец временного интервала.
		/// </summary>
		DateTime DateTo { get; }
	}
}
