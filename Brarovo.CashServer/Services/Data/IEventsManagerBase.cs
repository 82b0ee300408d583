using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using JetBrains.Annotations;

namespace Brarovo.CashServer.Services.Data {

	/// <summary>
	/// Взаимодействие с бд Events.
	/// </summary>
	public interface IEventsManagerBase {

		/// <summary>
		/// Выбор событий по условию
		/// </summary>
		/// <param name="condition"> Условие выбора событий </param>
		/// <returns> Список событий, удовлетворяющих заданному условию </returns>
		[NotNull]
		IReadOnlyList<IOrderPaymentEvent> SelectOrderPaymentEvents([NotNull] Expression<Func<IOrderPaymentEvent, bool>> condition);

		/// <summary>
		/// Выбор события закрытия смены по условию
		/// </summary>
		/// <param name="condition"> Услоовие выбора событий </param>
		/// <returns> Событие закрытия смены, удовлетворяющее заданному условию </returns>
		[CanBeNull]
		ICloseSessionEvent SelectCloseSessionEvent([NotNull] Expression<Func<ICloseSessionEvent, bool>> condition);

		/// <summary>
		/// Сохранение в бд события оплаты заказа.
		/// </summary>
		/// <param name="paymentEvents"> События для сохранения. </param>
		void Save([NotNull] IReadOnlyCollection<IOrderPaymentEvent> paymentEvents);

		/// <summary>
		/// Сохранение в бд события ПВ/ВЫ
		/// </summary>
		/// <param name="payInOutEvent"> Событие для сохранения. </param>
		void Save([NotNull] IPayInOutEvent payInOutEvent);

		/// <summary>
		/// Сохранение в бд события закрытия смены.
		/// </summary>
		/// <param name="closeSessionEvent"> Событие для сохранения. </param>
		void Save([NotNull] ICloseSessionEvent closeSessionEvent);

		/// <summary>
		/// Сохранение типа закрытия смены.
		/// Пределяется тут, потому что данная операци должана проводиться в той же транзакции что и сохранение информации о смене.
		/// </summary>
		/// <param name="closeSessionEvent"> Событие закрытия смены. </param>
		/// <param name="paymentEvent"> Событие оплаты заказа.</param>
		/// <param name="saleEvents"> События продаж.</param>
		void Save([NotNull] ICloseSessionEvent closeSessionEvent, [NotNull] IOrderPaymentEvent paymentEvent, [NotNull] IReadOnlyCollection<IItemSaleEvent> saleEvents);
	}
}
