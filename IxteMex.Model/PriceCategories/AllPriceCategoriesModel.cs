/*
 * Keeps an observable set of price category models in step with the server's client price
 * categories. The constructor subscribes to change events, then adds every category not marked
 * deleted. An update that sets Deleted moves the model out of the visible set into a side
 * dictionary, keeping the same instance. An update that clears the flag moves that same instance
 * back.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PriceCategories;

namespace IxteMex.Model.PriceCategories {
	internal sealed class AllPriceCategoriesModel : DisposableModelBase<AllPriceCategoriesModel>,
		IAllPriceCategoriesModel {

		private readonly EntityObservableSet<IPriceCategoryModel> priceCategories;
		/// <summary>
		/// Holds models hidden because their category is deleted, keyed by id; the code keeps each
		/// id in at most one of this dictionary and priceCategories.
		/// </summary>
		private readonly Dictionary<Guid, PriceCategoryModel> deletedPriceCategories =
			new Dictionary<Guid, PriceCategoryModel>();

		public AllPriceCategoriesModel() {
			priceCategories = new EntityObservableSet<IPriceCategoryModel>();
			SubscribeOnServerEntityChange<IClientPriceCategory>(ClientPriceCategoryChanged);
			Services.ServerEntities.GetAllNotDeleted<IClientPriceCategory>().ForEach(PriceCategoryCreated);
		}

		public EntityObservableSet<IPriceCategoryModel> PriceCategories => priceCategories;

		private void ClientPriceCategoryChanged(IClientPriceCategory clientPriceCategory, EntityEventType entityEventType) {
			if (clientPriceCategory == null) {
				throw new ArgumentNullException(nameof(clientPriceCategory));
			}

			switch (entityEventType) {
				case EntityEventType.Created:
					PriceCategoryCreated(clientPriceCategory);
					break;
				case EntityEventType.Updated:
					PriceCategoryUpdated(clientPriceCategory);
					break;
				// Deletion is handled inside Updated through the Deleted flag; any other event
				// type throws.
				default:
					throw new NotSupportedException($"Event type '{entityEventType}' not supported.");
			}
		}

		private void PriceCategoryCreated(IClientPriceCategory clientPriceCategory) {
			if (priceCategories.ContainsId(clientPriceCategory.Id) ||
			    deletedPriceCategories.ContainsKey(clientPriceCategory.Id)) {
				throw new InvalidOperationException($"Price category with id '{clientPriceCategory.Id}' already exists.");
			}

			// A category that is already deleted when created is stored nowhere. A later update
			// clearing its flag therefore reaches the PriceCategoryCreated call at the end of
			// PriceCategoryUpdated.
			if (clientPriceCategory.Deleted) {
				return;
			}

			priceCategories.Add(new PriceCategoryModel(clientPriceCategory));
		}

		private void PriceCategoryUpdated(IClientPriceCategory clientPriceCategory) {
			var id = clientPriceCategory.Id;
			if (clientPriceCategory.Deleted) {
				var priceCategoryToDelete = priceCategories.TryGetById(id);
				if (priceCategoryToDelete != null) {
					priceCategories.Remove(priceCategoryToDelete);
					// The cast relies on the set holding only PriceCategoryModel instances, which
					// is all this class adds.
					var removedPriceCategory = (PriceCategoryModel)priceCategoryToDelete;
					removedPriceCategory.Update(clientPriceCategory);
					deletedPriceCategories.Add(id, removedPriceCategory);
					return;
				}

				// An update to a category that is already hidden only refreshes its stored model.
				if (deletedPriceCategories.TryGetValue(id, out var deletedPriceCategory)) {
					deletedPriceCategory.Update(clientPriceCategory);
				}
			} else {
				var priceCategory = priceCategories.TryGetById(id);
				if (priceCategory != null) {
					((PriceCategoryModel)priceCategory).Update(clientPriceCategory);
					return;
				}

				if (deletedPriceCategories.TryGetValue(id, out var deletedPriceCategory)) {
					deletedPriceCategories.Remove(id);
					deletedPriceCategory.Update(clientPriceCategory);
					priceCategories.Add(deletedPriceCategory);
					return;
				}

				PriceCategoryCreated(clientPriceCategory);
			}
		}
	}
}
