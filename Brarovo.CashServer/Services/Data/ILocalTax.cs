using System.Collections.Generic;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data {

	/// <summary>
	/// Местный налог.
	/// </summary>
	public interface ILocalTax : IServerEntity {

		/// <summary>
		/// Имя
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Включен в цену
		/// </summary>
		bool IncludedInPrice { get; }

		/// <summary>
		/// Акивность налога для подразделений
		/// </summary>
		Dictionary<IDepartment, bool> IsActiveByDepartment { get; }

		/// <summary>
		/// Может ли НДС включаться в сумму, облагаемых местным налогом
		/// </summary>
		bool IncludeDishVatInCalculationBase { get; }

		/// <summary>
		/// Список включаемых местных налогов
		/// </summary>
		Dictionary<ILocalTax, bool> IncludedLocalTaxes { get; }

		/// <summary>
		/// Типы заказов, для которых налог активен.
		/// </summary>
		HashSet<IOrderType> OrderTypes { get; }

		/// <summary>
		/// Категория налога данного НДС
		/// </summary>
		ITaxCategory TaxCategory { get; }

		/// <summary>
		/// Процент по комбинации для каждого подразделения.
		/// </summary>
		IReadOnlyDictionary<DepartmentProductCategoryKey, decimal> PercentByCategoryByDepartment { get; }
	}
}
