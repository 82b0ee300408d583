using System;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Reserves
{
	/// <summary>
	/// Модель с информацией о пересечении одного бронирования с другим
	/// </summary>
	public interface IReservesIntersectionInfoModel
	{
		/// <summary>
		/// Номер бронирования с которым есть пересечение
		/// </summary>
		int Number { get; }

		/// <summary>
		/// Тип бронирования с которым есть пересечение
		/// </summary>
		ReserveType Type { get; }

		/// <summary>
		/// Время начала бронирования с которым есть пересечение
		/// </summary>
		DateTime Begin { get; }

		/// <summary>
		/// Время конца бронирования с которым есть пересечение
		/// </summary>
		DateTime End { get; }

		/// <summary>
		/// Продолжительность бронирования с которым есть пересечение
		/// </summary>
		TimeSpan Duration { get; }

		/// <summary>
		/// Имя клиента бронирования с которым есть пересечение
		/// </summary>
		string Client { get; }

		/// <summary>
		///  Номера столиков бронирования с которым есть пересечение строкой
		/// </summary>
		string Tables { get; }
	}
}
