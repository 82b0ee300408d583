/*
 * Keeps an in-memory map from product id to the set of its allergen group ids: Init loads it from
 * entity storage, and Update replaces it with a map sent by the front. Update compares the
 * incoming map with the current one, writes only the added and removed product–group pairs to
 * storage, swaps in the new map and publishes, for each product that gained its first groups or
 * lost all of them, whether it now has any. Until Init runs, the map is empty and every lookup
 * finds nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.AllergenGroups;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IServiceProvider = System.IServiceProvider;

namespace Brarovo.CashServer.Services
{
	/// <summary>
	/// Провайдер групп аллергенов для блюд.
	/// </summary>
	internal sealed class AllergenGroupService : ServiceBase, IAllergenGroupService, IInitable
	{
		public AllergenGroupService(IEntitiesManager entitiesManager,
									IServiceProvider serviceProvider)
			: base(serviceProvider)
		{
			this.entitiesManager = entitiesManager;
			syncObj = new object();
			allergenGroupsByProducts = new Dictionary<Guid, IReadOnlyCollection<Guid>>();
			productHasAllergensChanged = new Subject<IDictionary<Guid, bool>>();
		}

		/// <summary>
		/// Reaches storage through the concrete EntitiesManager type, so the injected manager must
		/// be that class or the cast throws.
		/// </summary>
		private EntitiesStorage Storage => ((EntitiesManager)entitiesManager).Storage;

		/// <summary>
		/// Each published dictionary is keyed by product id: true means the product went from no
		/// groups to some, false means it lost all of them.
		/// </summary>
		public IObservable<IDictionary<Guid, bool>> ProductAllergensChangedObservable => productHasAllergensChanged;

		public void Init()
		{
			lock (syncObj)
			{
				// Storage rows are grouped by product and duplicate group ids collapse in the hash
				// set, so only products that have at least one row get a key.
				allergenGroupsByProducts =
					Storage.GetAllProductsAllergenGroups()
						   .GroupBy(x => x.ProductId, x => x.AllergenGroupId, GuidComparer.Default)
						   .ToDictionary(g => g.Key, g => (IReadOnlyCollection<Guid>)g.ToHashSetImplicit(GuidComparer.Default), GuidComparer.Default); 
			}
		}

		/// <summary>
		/// Обновить информацию об аллергенных группах для блюд.
		/// </summary>
		/// <param name="allergenGroupsFrontDto">Информация об аллергенных группах для блюд.</param>
		public void Update(AllergenGroupsFrontDto allergenGroupsFrontDto)
		{
			if (allergenGroupsFrontDto == null) throw new ArgumentNullException(nameof(allergenGroupsFrontDto));

			var allergenGroupsFrontDtoProductIdToAllergenGroupIds = allergenGroupsFrontDto.ProductIdToAllergenGroupIds;

			if (allergenGroupsFrontDtoProductIdToAllergenGroupIds == null)
				throw new ArgumentException(@"ProductIdToAllergenGroupIds is null");

			lock (syncObj)
			{
				// Products with empty lists are dropped, so that, as after Init, a key exists only
				// for a product with at least one group.
				var newAllergenGroupsByProducts = allergenGroupsFrontDtoProductIdToAllergenGroupIds
												  .Where(kvp => kvp.Value.Any()) //Оставляем только непустые аллергенные группы
												  .ToDictionary(
													  x => x.Key,
													  x => (IReadOnlyCollection<Guid>)x.Value.ToHashSetImplicit(GuidComparer.Default),
													  GuidComparer.Default);

				// Pairs in the new map that the current map lacks; for example, current {P:{A}}
				// and new {P:{A,B}} give the upsert (P,B) and nothing to delete.
				var itemsToUpsert =
					newAllergenGroupsByProducts
						.SelectMany(kvp => kvp.Value.Select(allergenId => (productId: kvp.Key, allergenId)))
						.Where(x => !(allergenGroupsByProducts.TryGetValue(x.productId, out var v) && v.Contains(x.allergenId)))
						.Select(x => new ProductsAllergenGroupsItem(x.productId, x.allergenId))
						.ToList();
				// The reverse difference: pairs the current map holds that the new map lacks; with
				// new {P:{B}} against current {P:{A}}, (P,A) is deleted.
				var itemsToDelete =
					allergenGroupsByProducts
						.SelectMany(kvp => kvp.Value.Select(allergenId => (productId: kvp.Key, allergenId)))
						.Where(x => !(newAllergenGroupsByProducts.TryGetValue(x.productId, out var v) && v.Contains(x.allergenId)))
						.Select(x => new ProductsAllergenGroupsItem(x.productId, x.allergenId))
						.ToList();

				//Если ничего обновлять не нужно, то прерываем выполнение
				if (itemsToUpsert.IsEmpty() && itemsToDelete.IsEmpty()) return;

				// Storage is written before the in-memory map is swapped, all under the same lock.
				Storage.UpdateOrInsertAndDeleteAllergenGroups(itemsToUpsert, itemsToDelete);
				Log.Info($@"ProductsAllergenGroups updated. Added: {itemsToUpsert.Count}, deleted: {itemsToDelete.Count}");

				// Only products that appear in or vanish from the key set are reported; P changing
				// from {A} to {B} stays a key in both maps and raises no event.
				var productHasNewAllergensChanged = newAllergenGroupsByProducts.Keys.Where(productId => !allergenGroupsByProducts.ContainsKey(productId))
				                                                               .Select(productId => (productId, hasNewAllergens: true));
				var allergensHaveBeenRemoved      = allergenGroupsByProducts.Keys.Where(productId => !newAllergenGroupsByProducts.ContainsKey(productId))
				                                                            .Select(productId => (productId, hasNewAllergens: false));

				// The two key sets are disjoint, so ToDictionary meets no duplicate keys.
				var productAllergensChanged = productHasNewAllergensChanged.Concat(allergensHaveBeenRemoved)
				                                                           .ToDictionary(x => x.productId, x => x.hasNewAllergens, GuidComparer.Default);

				allergenGroupsByProducts = newAllergenGroupsByProducts;
				
				// OnNext runs while the lock is held, so subscribers run inside it.
				if (productAllergensChanged.Any()) productHasAllergensChanged.OnNext(productAllergensChanged);
			}
		}

		/// <summary>
		/// Проверить, есть ли у продукта аллергенные группы.
		/// </summary>
		/// <param name="productId">ID продукта.</param>
		public bool HasAllergenGroups(Guid productId)
		{
			// True only when the product has at least one group, since empty lists never get a
			// key.
			return allergenGroupsByProducts.ContainsKey(productId);
		}

		/// <summary>
		/// Получить аллергенные группы для продукта.
		/// </summary>
		/// <param name="productId">ID продукта.</param>
		public IReadOnlyCollection<IAllergenGroup> GetAllergenGroupsForProduct(Guid productId)
		{
			// An unknown product returns an empty array without touching the server entities.
			if (!allergenGroupsByProducts.TryGetValue(productId, out var allergenIds)) return Array.Empty<IAllergenGroup>();

			return entitiesManager.ServerEntities.TryGetByIds<IAllergenGroup>(allergenIds);
		}

		/// <summary>
		/// Получить аллергенные группы для продуктов.
		/// </summary>
		/// <param name="productIds">ID продуктов.</param>
		public IReadOnlyCollection<IAllergenGroup> GetAllergenGroupsForProducts(Guid[] productIds)
		{
			if (productIds == null) throw new ArgumentNullException(nameof(productIds));

			// Unknown ids add nothing, and Distinct merges shared groups: P1 {A,B} and P2 {B} give
			// [A,B].
			var idsOfAllergenGroups = productIds.SelectMany(productId => allergenGroupsByProducts.GetOrDefault(productId, Array.Empty<Guid>()))
			                                    .Distinct(GuidComparer.Default)
			                                    .ToList();
			return entitiesManager.ServerEntities.TryGetByIds<IAllergenGroup>(idsOfAllergenGroups);
		}

		#region Private members

		private IEntitiesManager entitiesManager;

		private readonly object syncObj;
		/// <summary>
		/// The field is only ever swapped for a new map as a whole, never modified in place.
		/// </summary>
		private IReadOnlyDictionary<Guid, IReadOnlyCollection<Guid>> allergenGroupsByProducts;

		/// <summary>
		/// Наличие/отсутствие аллергенов по изменённым блюдам.
		/// </summary>
		private readonly Subject<IDictionary<Guid, bool>> productHasAllergensChanged;

		#endregion
	}
}
