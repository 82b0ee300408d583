using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
	/// Базовые значения типа скидки
	/// </summary>
	public interface IBaseDiscountType : IServerEntity, IRootEntity
	{
		/// <summary>
		/// Активен ли признак
		/// </summary>
		bool IsActive { get; }

		/// <summary>
		/// Являеться ли скидка периодической
		/// </summary>
		bool IsPeriodical { get; }

		/// <summary>
		/// Должны ли браться периоды для скидки из блюд
		/// которые скидкой и покрываются и если заданы у данного блюда, то его,а не заданного в скидке
		/// </summary>
		bool MatchPeriodForEachDish { get; }

		/// <summary>
		/// Временные ограничения для скидки
		/// </summary>
		IDiscountPeriod DiscountPeriod { get; }

		/// <summary>
		/// Имя
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Автоматичека ли скидка
		/// </summary>
		bool IsAutomatic { get; }

		/// <summary>
		/// Является ли скидка ручной
		/// </summary>
		bool IsManual { get; }

		/// <summary>
		/// Можно ли данную скидку комбинировать с другими
		/// </summary>
		bool IsCombinable { get; }

		/// <summary>
		/// Является ли скидка картой
		/// </summary>
		bool IsCard { get; }

		/// <summary>
		/// Можно ли применять эту скидку по номеру карты
		/// </summary>
		bool CanApplyByCardNumber { get; }

		/// <summary>
		/// Драйвер скидки
		/// </summary>
		IDiscountDriver Driver { get; }

		/// <summary>
		/// Создает скидочный блок
		/// </summary>
		/// <param name="source">Источник скидки</param>
		/// <param name="authData">Данные об аутентификации</param>
		/// <returns>Созданный скидочный блок</returns>
		IDiscountItem CreateDiscountItem(DiscountSource source, IAuthData authData);

		/// <summary>
		/// Тип скидки в RMS
		/// </summary>
		DiscountType RmsDiscountType { get; }

		/// <summary>
		/// Проверяет можно ли данную скидку применять по секции
		/// </summary>
		/// <param name="section">Секция</param>
		/// <returns>true - если можно, иначе - false</returns>
		bool CanApplyFor(IRestaurantSection section);

		/// <summary>
		/// Проверяет можно ли данную скидку применять для данного типа заказов
		/// </summary>
		/// <param name="serviceTypes">Тип заказа</param>
		/// <returns>true - если можно, иначе - false</returns>
		bool CanApplyFor(OrderServiceTypes serviceTypes);

		/// <summary>
		/// Печатаемое на чеке имя скидки.
		/// </summary>
		string PrintableName { get; }

		/// <summary>
		/// Можно ли применить эту скидку перед расчетом из НДС
		/// </summary>
		bool ApplyBeforeExcludedVat { get; }
	}
}
