using System.Collections.Generic;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
	/// Программа исполнения плана
	/// </summary>
	public interface IIncentiveProgram : IServerEntity {
		/// <summary>
		/// Способ расчета ЗП
		/// </summary>
		RevenueCalculationType RevenueCalculationType { get; }

		/// <summary>
		/// Территориальные индикаторы (ко всей выручке/к товарам из списка ниже)
		/// </summary>
		RevenueKpiType RevenueKpiType { get; }

		/// <summary>
		/// Название
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Уровни выручки
		/// </summary>
		Dictionary<decimal, string> RevenueLevelNames { get; }

		/// <summary>
		/// Комментарий
		/// </summary>
		string Comment { get; }

		/// <summary>
		/// Тип отбора товаров, указанных в столбце Товары
		/// </summary>
		SearchType SearchType { get; }

		/// <summary>
		/// Получить все имена продуктов, участвующих в программе.
		/// </summary>
		IList<string> GetProductNames();

		/// <summary>
		/// Основная программа
		/// </summary>
		IIncentiveProgram MainProgram { get; }

		/// <summary>
		/// Доступно ли его использование в программах, что основаны на нем
		/// </summary>
		bool WithSum { get; }
	}
}
