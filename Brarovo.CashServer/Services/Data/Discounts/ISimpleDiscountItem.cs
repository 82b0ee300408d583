using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Data;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Data.Discounts
{
	/// <summary>
	/// A discount whose amounts are kept separately for each entry and each guest, with an optional
	/// user-entered sum.
	/// </summary>
	public interface ISimpleDiscountItem : IDiscountItem
	{
		/// <summary>
		/// Словарь, в котором ключом являеться идентификатор позиции, а значением размер скидки по этой позиции.
		/// </summary>
		IDictionary<Guid, decimal> ApplicableEntryIds { get; }

		/// <summary>
		/// Словарь, в котором ключом являеться идентификатор гостя, а значением размер скидки гостю
		/// </summary>
		IDictionary<Guid, decimal> ApplicableGuestIds { get; }

		/// <summary>
		/// Возвращает тип скидки (карты) для скидки, или null если тип не определен.
		/// </summary>
		ICardDiscountType CardDiscountType { get; }

		/// <summary>
		/// The product that represents this discount as a service.
		/// </summary>
		IProduct Service { get; }

		/// <summary>
		/// Пользовательская сумма или процент скидки(признак определяется типом скидки, например <see cref="IDiscountWithUserSumType"/>)
		/// </summary>
		decimal UserSum { get; }

		/// <summary>
		/// Копирует скидку, при этом ограничивая её использование только для позиций, у которых скидка выше 0.
		/// </summary>
		/// <param name="orderEntryAndDiscounts">Скидки по позициям</param>
		ISimpleDiscountItem CreateCopyApplicableFor(IEnumerable<KeyValuePair<Guid, decimal>> orderEntryAndDiscounts);

		/// <summary>
		/// Копирует скидку, при этом ограничивая её использование только для гостей, у которых скидка выше 0.
		/// </summary>
		/// <param name="orderEntryAndDiscounts">Скидки по позициям</param>
		ISimpleDiscountItem CreateCopyApplicableGuestFor(IEnumerable<KeyValuePair<Guid, decimal>> orderEntryAndDiscounts);

		/// <summary>
		/// Pairs each of the given entry ids with an amount based on UserSum.
		/// </summary>
		IEnumerable<KeyValuePair<Guid, decimal>> GetWithUserSum(IEnumerable<Guid> orderEntryIds);

		/// <summary>
		/// Копирует скидку, только для основных гостей, и убирает произвольную сумму скидки
		/// </summary>
		ISimpleDiscountItem CreateNonSelectiveCopy();

		/// <summary>
		/// Устанавливает сумму последнего расчёта скидки
		/// </summary>
		void SetSum(decimal discount);

		/// <summary>
		/// Устанавливает сумму и не проверяет ограничения по сумме для скидки
		/// </summary>
		void SetSumForcibly(decimal discount);

		/// <summary>
		/// Возвращает последнее рассчитанное значение скидки
		/// </summary>
		decimal GetLastDiscount();

		/// <summary>
		/// Splits a sum-based discount across the order items. Regular discounts already applied
		/// are passed in so the split can take them into account. Entry cost comes from the
		/// getOrderEntryCost delegate, not from the entries themselves.
		/// </summary>
		IReadOnlyCollection<Pair<Guid, decimal>> CalculateBySum(
			IEnumerable<IRootOrderItem> orderItems,
			IReadOnlyCollection<IAppliedDiscountItem> regularDiscounts,
			Func<IDishOrderEntry, decimal> getOrderEntryCost,
			DateTime printTime,
			DateTime prechequeTime);
	}
}
