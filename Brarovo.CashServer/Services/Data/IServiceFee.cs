using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
	/// Интерфейс для управления сборами за обслуживание.
	/// </summary>
	public interface IServiceFee : IServerEntity
	{
		/// <summary>
		/// Наименование сбора за обслуживание.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Словарь для получения таргетной услуги по скидке.
		/// </summary>
		IReadOnlyDictionary<IBaseDiscountType, IProduct> DiscountTypeToService { get; }

		/// <summary>
		/// Режим отработки стратегии.
		/// </summary>
		ServiceFeeStrategyMode Strategy { get; }

		/// <summary>
		/// Account the service fee is booked to.
		/// </summary>
		IAccount Account { get; }
	}
}
