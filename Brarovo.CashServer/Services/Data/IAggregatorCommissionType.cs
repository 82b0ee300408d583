using System;
using System.Collections.Generic;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
	/// Тип комиссии агрегатора
	/// </summary>
	public interface IAggregatorCommissionType : IServerEntity, IRootEntity
	{
		/// <summary>
		/// Идентификаторы заведений
		/// </summary>
		HashSet<Guid> DepartmentIds { get; }

		/// <summary>
		/// Типы заказов к которым применима комиссия
		/// </summary>
		OrderType OrderType { get; }

		/// <summary>
		/// Активен ли призанк
		/// </summary>
		bool Active { get; }

		/// <summary>
		/// Дополнительные правила начислений, зависиящие от комиссионируемой суммы
		/// </summary>
		List<AggregatorCommissionValue> Values { get; }

		/// <summary>
		/// Счет учета комиссии
		/// </summary>
		[DefaultType(typeof(Account))]
		IAccount Account { get; }
	}
}
