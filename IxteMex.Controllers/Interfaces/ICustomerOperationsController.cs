using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Search;
using Brarovo.Framework.Common;

namespace IxteMex.Controllers.Interfaces
{
	/// <summary>
	/// Contract for customer and organization search dialogs; it is disposable, so the owner must
	/// dispose it.
	/// </summary>
	public interface ICustomerOperationsController : IDisposable
	{
		/// <summary>
		/// With the defaults it searches all customer types, starts from no search string and may
		/// create a new customer when none is chosen.
		/// </summary>
		ICustomerEntity SearchOrGetNewCustomer(string searchString = null, bool searchWithEdit = false, bool needGetNewCustomer = true,
											   SearchCustomersType searchCustomersType = SearchCustomersType.All);

		/// <summary>
		/// Organization counterpart of the customer search; isEInvoice marks a call made for an
		/// electronic invoice.
		/// </summary>
		ICustomerEntity SearchOrGetNewOrganization(string searchString = null, bool searchWithEdit = false, bool needGetNewCustomer = true, bool isEInvoice = false);

		/// <summary>
		/// The bool in the returned pair carries the dialog result next to the organization, which
		/// may itself be empty.
		/// </summary>
		Pair<ICustomerEntity, bool> SearchOrGetNewOrganizationForEInvoiceWithResult();

		/// <summary>
		/// Поиск и создание клиента с передачей результатов поиска.
		/// </summary>
		/// <param name="searchString">Поисковая строка.</param>
		/// <param name="isVisibleSkipButton">Отображать кнопку пропуска диалога или нет.</param>
		Pair<ICustomerEntity, bool> SearchOrGetNewCustomerWithResult(ref string searchString, bool isVisibleSkipButton, bool isEInvoice = false);

		/// <summary>
		/// Поиск и создание клиента с передачей результатов поиска (с подсветкой клиентов).
		/// </summary>
		/// <param name="highlightedCustomerIds">Клиенты для выделения цветом.</param>
		/// <param name="searchString">Поисковая строка.</param>
		/// <param name="searchWithEdit">Возвращать выбранного клиента или нет.</param>
		/// <param name="needGetNewCustomer">Требуется создавать нового клиента или нет.</param>
		/// <param name="searchCustomersType">Тип поиска.</param>
		/// <param name="isEInvoice">Клиент вызван для Эл.Счет из шторки?</param>
		ICustomerEntity SearchOrGetNewCustomer(ISet<Guid> highlightedCustomerIds, string searchString = null, bool searchWithEdit = false, bool needGetNewCustomer = true,
											   SearchCustomersType searchCustomersType = SearchCustomersType.All, bool isEInvoice = false);

		/// <summary>
		/// Выбор дисконтной карты из списка.
		/// При выборе карты из группы пользователей - возвращает найденного по карте пользователя,
		/// при выборе карты из RMS также выбирает соответствующую карту внутри пользователя.
		/// </summary>
		/// <param name="customerDiscountCards">Список карт, полученный при операции добавления карт</param>
		/// <param name="excludeCustomerIds">id пользователей, для которых карты запрещены к добавлению.
		/// Может возникнуть в случае, когда операция добавления карт выполняется из внешнего потока.
		/// </param>
		/// <returns>Выбранная карта. null, если была выбрана скрытая карта или список карт опустел.</returns>
		CustomerDiscountCard SearchCustomerDiscountCard(
			IList<CustomerDiscountCard> customerDiscountCards, Guid[] excludeCustomerIds);
	}
}
