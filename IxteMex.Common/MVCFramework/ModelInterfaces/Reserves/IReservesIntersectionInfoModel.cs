using System;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Reserves
{
	/// <summary>
	/// Информация о пересечении существующих резервов и банкетов с новым
	/// </summary>
	public interface IReservesIntersectionInfoModel
	{
		/// <summary>
		/// Номер резерва
		/// </summary>
		int Number { get; }

		/// <summary>
		/// Тип уже существующего резерва
		/// </summary>
		ReserveType Type { get; }

		/// <summary>
		/// Начало уже существующего резерва
		/// </summary>
		DateTime Begin { get; }

		/// <summary>
		/// Конец уже существующего резерва
		/// </summary>
		DateTime End { get; }

		/// <summary>
		/// Длительность уже существующего резерва
		/// </summary>
		TimeSpan Duration { get; }

		/// <summary>
		/// Клиент уже существующего резерва
		/// </summary>
		string Client { get; }

		/// <summary>
		/// Резервируемые столы уже существующего резерва
		/// </summary>
		string Tables { get; }
	}
}
