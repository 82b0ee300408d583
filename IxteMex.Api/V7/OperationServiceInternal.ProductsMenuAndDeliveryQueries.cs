/*
 * Private helpers of the operation service that read cash-server state through the shared static
 * Services facade and reshape it for the front API. They cover reserve changes since a revision,
 * order external data, donation types, visible products and their modifier bindings, the top-level
 * menu, quick-menu grids, menu images, stop-list amounts, and checks for delivery, VAT invoices
 * and delivery confirmation. Server entities become front types through a Projector created per
 * call and handed down where needed, as from GetQuickMenu to CreateQuickMenuPage. The partial
 * class declares no fields here, so the helpers share no state and can be called in any order.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMexApiV7::IxteMex.Api.Data.Assortment;
using IxteMexApiV7::IxteMex.Api.Data.Brd;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMex.Api.V7.Data;
using IxteMex.Api.V7.Data.Assortment;
using IProduct = Brarovo.CashServer.Services.Data.IProduct;
using IProductGroup = Brarovo.CashServer.Services.Data.IProductGroup;
using FrontProduct = IxteMexApiV7::IxteMex.Api.Data.Assortment.IProduct;
using IGroupChoiceBinding = Brarovo.CashServer.Services.Data.IGroupChoiceBinding;
using ISimpleChoiceBinding = Brarovo.CashServer.Services.Data.ISimpleChoiceBinding;
using IReserve = IxteMexApiV7::IxteMex.Api.Data.Brd.IReserve;

namespace IxteMex.Api.V7
{
	using IxteMexApiV7::IxteMex.Api;
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Builds the delta of reserves changed after revisionFrom, mixing live reserves with
		/// deletions into a single list.
		/// </summary>
		private static ChangedEntities<IReserve> GetChangedReserves(int revisionFrom)
		{
			// The comparison is strict, so a reserve whose SyncRevision equals revisionFrom is not
			// sent again.
			var changedReserves = Services.FrontEntities.GetAll<IReserveEntity>(reserve => reserve.SyncRevision > revisionFrom);
			var deletedReserves = Services.FrontEntities.GetDeletedSynchronizedFrontEntities<IReserveEntity>(revisionFrom);
			var projector = new Projector();
			// Reserves present in the deleted map are dropped from the live set, so each id
			// appears once; a deletion carries a null payload and the revision stored in the map.
			var changedEntries = new List<(ChangedEntity<IReserve> Entity, int Revision)>(changedReserves
				.Where(o => !deletedReserves.ContainsKey(o.Id))
				.Select(o => (new ChangedEntity<IReserve>(o.Id, projector.CreateFrom(o)), o.SyncRevision))
				.Concat(deletedReserves.Select(o => (new ChangedEntity<IReserve>(o.Key, null), o.Value))));
			// The returned revision is the highest among entries, e.g. entries at 12 and 15 give
			// 15; with no entries revisionFrom comes back unchanged, so the caller can pass it
			// again next time.
			return changedEntries.Count > 0
				? new ChangedEntities<IReserve>(changedEntries.Select(e => e.Entity).ToList(), changedEntries.Max(e => e.Revision))
				: new ChangedEntities<IReserve>(Array.Empty<ChangedEntity<IReserve>>(), revisionFrom);
		}

		[Pure]
		private static string TryGetOrderExternalDataByKey(IBaseOrder order, [ValueProvider("IxteMex.Api.V7.IOperationServiceInternal.AddRemoveDeleteUpdateExternalData_ExternalData")] string key)
		{
			// A null key is a caller error, but a null order only means there is no data, so it
			// yields null.
			if (key == null)
			{
				throw new ArgumentNullException("key");
			}
			if (order == null)
			{
				return null;
			}
			// A missing key or an entry without data both give null instead of throwing.
			return order.ExternalData.GetOrDefault(key)?.Data;
		}

		[Pure]
		private static IReadOnlyList<IDonationType> GetDonationTypesCompatibleWith(IBaseOrderEntity order)
		{
			if (order == null)
			{
				throw new ArgumentNullException("order");
			}
			return order.GetAvailableDonationTypes(true);
		}

		/// <summary>
		/// Skips deleted products, the two predefined rounding products and anything hidden in the
		/// current department.
		/// </summary>
		private static IEnumerable<IProduct> GetActiveProducts()
		{
			return from product in Services.ServerEntities.GetAllNotDeleted<IProduct>()
				where product.Id != PredefinedGuids.PRODUCT_ROUNDING_DOWN_GUID.Id && product.Id != PredefinedGuids.PRODUCT_ROUNDING_PRICE_PER_UNIT_GUID.Id
				where Services.Products.IsVisibleInCurrentDepartment(product)
				select product;
		}

		/// <summary>
		/// Unlike GetActiveProducts, this keeps deleted products and the rounding products,
		/// filtering only by department visibility.
		/// </summary>
		private static IEnumerable<IProduct> GetAllProducts()
		{
			return from product in Services.ServerEntities.GetAll<IProduct>()
				where Services.Products.IsVisibleInCurrentDepartment(product)
				select product;
		}

		/// <summary>
		/// The null check runs at call time because the method returns a query rather than using
		/// yield; IsValid runs against the price category only when the result is enumerated.
		/// </summary>
		private static IEnumerable<ISimpleChoiceBinding> GetSimpleModifiers(IProduct product, IClientPriceCategory priceCategory)
		{
			if (product == null)
			{
				throw new ArgumentNullException("product");
			}
			return from m in product.SimpleModifiers
				where Services.Products.IsValid(m, null, priceCategory, null, false)
				select m;
		}

		private static IEnumerable<IGroupChoiceBinding> GetGroupModifiers(IProduct product, IClientPriceCategory priceCategory)
		{
			if (product == null)
			{
				throw new ArgumentNullException("product");
			}
			return from m in product.GroupModifiers
				where Services.Products.IsValid(m, null, priceCategory, null, false)
				select m;
		}

		/// <summary>
		/// Keeps only non-splittable bindings, so for one schema this set and
		/// GetSplittableSimpleModifiers never overlap.
		/// </summary>
		private static IEnumerable<ISimpleChoiceBinding> GetCommonSimpleModifiers(IModifierSchema modifierSchema, IClientPriceCategory priceCategory)
		{
			if (modifierSchema == null)
			{
				throw new ArgumentNullException("modifierSchema");
			}
			return from m in modifierSchema.SimpleModifiers
				where !m.IsSplittable && Services.Products.IsValid(m, null, priceCategory, null, false)
				select m;
		}

		private static IEnumerable<IGroupChoiceBinding> GetCommonGroupModifiers(IModifierSchema modifierSchema, IClientPriceCategory priceCategory)
		{
			if (modifierSchema == null)
			{
				throw new ArgumentNullException("modifierSchema");
			}
			return from m in modifierSchema.GroupModifiers
				where !m.IsSplittable && Services.Products.IsValid(m, null, priceCategory, null, false)
				select m;
		}

		/// <summary>
		/// The splittable counterpart of GetCommonSimpleModifiers; together the two cover every
		/// valid simple binding of the schema.
		/// </summary>
		private static IEnumerable<ISimpleChoiceBinding> GetSplittableSimpleModifiers(IModifierSchema modifierSchema, IClientPriceCategory priceCategory)
		{
			if (modifierSchema == null)
			{
				throw new ArgumentNullException("modifierSchema");
			}
			return from m in modifierSchema.SimpleModifiers
				where m.IsSplittable && Services.Products.IsValid(m, null, priceCategory, null, false)
				select m;
		}

		private static IEnumerable<IGroupChoiceBinding> GetSplittableGroupModifiers(IModifierSchema modifierSchema, IClientPriceCategory priceCategory)
		{
			if (modifierSchema == null)
			{
				throw new ArgumentNullException("modifierSchema");
			}
			return from m in modifierSchema.GroupModifiers
				where m.IsSplittable && Services.Products.IsValid(m, null, priceCategory, null, false)
				select m;
		}

		/// <summary>
		/// Only root-level items (Parent is null) are included, groups and products each sorted by
		/// Position and then by Name.
		/// </summary>
		private static HierarchicalMenu GetHierarchicalMenu()
		{
			var projector = new Projector();
			var result = new HierarchicalMenu();
			result.ProductGroups = (from productGroup in Services.ServerEntities.GetAllNotDeleted<IProductGroup>()
				where productGroup.Parent == null
				where Services.Products.IsVisibleInCurrentDepartment(productGroup)
				orderby productGroup.Position, productGroup.Name
				select projector.CreateFrom(productGroup)).ToList();
			// Products come from GetActiveProducts, so deleted, rounding and hidden products never
			// reach the root list.
			result.Products = (from product in GetActiveProducts()
				where product.Parent == null
				orderby product.Position, product.Name
				select projector.CreateFrom(product)).ToList();
			return result;
		}

		private IReadOnlyList<IQuickMenuPage> GetQuickMenu(IRestaurantSection restaurantSection, DayOfWeek dayOfWeek)
		{
			if (restaurantSection == null)
			{
				throw new ArgumentNullException("restaurantSection");
			}
			var quickLabels = Services.Orders.GetFastMenuQuickLabels(restaurantSection);
			// With no quick labels for the section the menu is empty rather than null.
			if (quickLabels == null)
			{
				return Array.Empty<IQuickMenuPage>();
			}
			var projector = new Projector();
			// Page names and the day's label collections are paired by position, so page 2 takes
			// dayLabels[2]; the two lists must line up.
			var dayLabels = quickLabels.Labels[dayOfWeek];
			return quickLabels.PageNames
				.Select((pageName, index) => CreateQuickMenuPage(pageName, dayLabels[index], projector))
				.ToList();
		}

		private static IQuickMenuPage CreateQuickMenuPage(string pageName, IReadOnlyCollection<ILabel> labels, Projector projector)
		{
			if (pageName == null)
			{
				throw new ArgumentNullException("pageName");
			}
			if (labels == null)
			{
				throw new ArgumentNullException("labels");
			}
			if (projector == null)
			{
				throw new ArgumentNullException("projector");
			}
			// The grid is fixed at 8 rows by 3 columns; a label with RowIndex outside 0 to 7 or
			// ColumnIndex outside 0 to 2 throws IndexOutOfRangeException.
			var itemGrid = new IQuickMenuItem[8, 3];
			foreach (var label in labels)
			{
				var entity = Services.ServerEntities.TryGet<IProductTreeEntity>(label.ProductId);
				// Labels pointing at missing or deleted entities leave their cell null, as do
				// cells with no label.
				if (entity != null && !entity.Deleted)
				{
					IQuickMenuItem quickMenuItem;
					var product = entity as IProduct;
					// Any tree entity that is not a product is cast to a product group; an entity
					// of another kind would throw InvalidCastException.
					if (product == null)
					{
						quickMenuItem = new QuickMenuProductGroupItem { ProductGroup = projector.CreateFrom((IProductGroup) entity) };
					}
					else
					{
						quickMenuItem = new QuickMenuProductItem { Product = projector.CreateFrom(product) };
					}
					// When two labels share a cell, the later one in the collection wins.
					itemGrid[label.RowIndex, label.ColumnIndex] = quickMenuItem;
				}
			}
			return new QuickMenuPage
			{
				Name = pageName,
				Items = itemGrid
			};
		}

		private static byte[] GetProductMenuImage(IProductTreeEntity product)
		{
			var imageId = product.ImageId;
			// Returns null both when the product has no image id and when no saved source exists
			// for that id.
			if (!imageId.HasValue)
			{
				return null;
			}
			var imageSource = Services.SavedImages.TryGetImageSource(imageId.Value);
			if (imageSource == null)
			{
				return null;
			}
			return imageSource.ToArray();
		}

		private static Dictionary<FrontProduct, decimal> GetProductsRemainingAmounts()
		{
			var projector = new Projector();
			// Only entries without a product size are kept; if two projected products compare
			// equal, ToDictionary throws ArgumentException.
			return Services.StopList.GetStopList()
				.Where(kvp => kvp.Key.ProductSize == null)
				.ToDictionary(x => projector.CreateFrom(x.Key.Product), x => x.Value.Amount);
		}

		private static bool IsProductSellingRestricted(IProduct product)
		{
			// Asks the stop list whether a single unit, with no size, can be sold.
			return Services.StopList.IsInStopList(product, null, 1m);
		}

		private static bool IsActiveForDeliveriesImpl(IBaseDiscountType discountType)
		{
			if (discountType == null)
			{
				throw new ArgumentNullException("discountType");
			}
			IRestaurantSection deliverySectionImpl = GetDeliverySectionImpl();
			// Requires the discount to be active, applicable to the delivery section, and
			// applicable to courier delivery or to pickup, at least one of them.
			return discountType.IsActive() && discountType.CanApplyFor(deliverySectionImpl) && (discountType.CanApplyFor(OrderServiceTypes.DeliveryByCourier) || discountType.CanApplyFor(OrderServiceTypes.DeliveryPickup));
		}

		private static IDeliveryTerminalWorkload CalculateDeliveryTerminalWorkload()
		{
			return Services.DeliveryDelayPrediction.CalculateDeliveryTerminalWorkload(null);
		}

		private static IRestaurantSection GetDeliverySectionImpl()
		{
			// The delivery section is taken to be the section of the default table.
			return Services.Orders.GetDefaultTable().GetSection();
		}

		private static IList<IDeliveryOrderEntity> GetRelatedDeliveryOrders(IDeliveryOrderEntity delivery)
		{
			return Services.Deliveries.GetSplitDeliveryOrders(delivery).ToList();
		}

		private static bool IsDeliveryActive()
		{
			return Services.License.IsDeliveryEnabled;
		}

		private static bool IsOrderHasVatInvoice(Guid orderId)
		{
			var order = Services.FrontEntities.TryGet<IBaseOrderEntity>(orderId);
			// An unknown order id leaves order null, so every null-conditional test below is false
			// and the method returns false.
			if (order?.VatInvoiceInfo != null)
			{
				return true;
			}
			// For split-by-guests or split-by-dish orders, invoice info recorded for any single
			// guest counts as having an invoice.
			if (order?.PaymentSplitMode == PaymentSplitMode.ByGuests || order?.PaymentSplitMode == PaymentSplitMode.SplitByDish)
			{
				if (order.Guests.Any(g => order.DetailedVatInvoiceInfo?.ContainsKey(g.Id) ?? false))
				{
					return true;
				}
			}
			// When VAT invoices must be printed, pending parameters count too, per guest for split
			// orders and for the whole order otherwise.
			if (Services.VatInvoice.IsNeedPrintVatInvoice)
			{
				if (order?.PaymentSplitMode == PaymentSplitMode.ByGuests || order?.PaymentSplitMode == PaymentSplitMode.SplitByDish)
				{
					if (order.Guests.Any(g => order.DetailedVatInvoiceParameters?.ContainsKey(g.Id) ?? false))
					{
						return true;
					}
				}
				return order?.VatInvoiceParameters != null;
			}
			return false;
		}

		private static bool IsDeliveryConfirmationActive()
		{
			var confirmationSettings = Services.ServerEntities.TryGetSingleton<IDeliveryConfirmationSettings>();
			// A missing settings singleton is treated as confirmation disabled.
			return confirmationSettings != null && confirmationSettings.IsConfirmationEnabled;
		}
	}
}
