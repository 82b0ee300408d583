using System;
using System.Collections.Generic;
using System.Reactive.Subjects;

using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;

namespace Brarovo.CashServer.Services
{
	public interface IAllergenGroupService : IInitable
	{
		/// <summary>
		/// Обновить данные об аллергенах.
		/// </summary>
		void Update(AllergenGroupsFrontDto priceListUpdateDto);

		/// <summary>
		/// Проверить на наличие аллергенов товара по его id.
		/// </summary>
		bool HasAllergenGroups(Guid productId);

		/// <summary>
		/// Получить аллергены по id товара.
		/// </summary>
		IReadOnlyCollection<IAllergenGroup> GetAllergenGroupsForProduct(Guid productId);

		/// <summary>
		/// Получить аллергены по id товаров.
		/// </summary>
		IReadOnlyCollection<IAllergenGroup> GetAllergenGroupsForProducts(Guid[] productIds);

		/// <summary>
		/// Обсервер изменения аллергенов.
		/// </summary>
		IObservable<IDictionary<Guid, bool>> ProductAllergensChangedObservable { get; }
	}
}
