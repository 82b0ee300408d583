/*
 * Adds one product item to an order as a step of a batched edit session. The parameterless
 * PreCheckArguments rejects a null Product, Order or Guest and validates amount, course and
 * predefined price. WriteChanges turns the API stubs into cached service entities, runs the full
 * rule set in CheckArgumentsCore and then creates the item with a fresh id. The result is stored
 * under the action's index so that later actions in the same session can refer to it. Only an
 * existing order is reported for locking, and no permissions are demanded up front; permission
 * checks happen during validation.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Data;
using IxteMexApiV10::IxteMex.Api.Data.Assortment;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Editors.Stubs;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IProduct = IxteMexApiV10::IxteMex.Api.Data.Assortment.IProduct;
using IProductSize = IxteMexApiV10::IxteMex.Api.Data.Assortment.IProductSize;
using IEntity = IxteMexApiV10::IxteMex.Api.Data.Common.IEntity;
using ProductType = Brarovo.Data.ProductType;

namespace IxteMex.Api.V10Preview2.Editors.Actions
{
    using IxteMexApiV10::IxteMex.Api;
	[Serializable]
	internal sealed class AddOrderProductItem : IEditActionBase
	{
		/// <summary>
		/// Covers only the checks that need no cached entities, so they can run before anything is
		/// loaded; each value is handed to its own EditSessionWriter check.
		/// </summary>
		internal static void PreCheckArguments(decimal amount, OrderItemCourse course, decimal? predefinedPrice, IProduct product)
		{
			EditSessionWriter.CheckProductAmount(amount);
			EditSessionWriter.CheckProductCourse(course);
			EditSessionWriter.CheckPredefinedPrice(predefinedPrice);
		}

		/// <summary>
		/// Rules are checked in a fixed order and the first one that fails throws, so a product
		/// that is both deleted and out of scope reports only the deleted error; apiProduct is used
		/// only to build that first exception.
		/// </summary>
		internal static void CheckArgumentsCore(OrderItemCourse course, Brarovo.CashServer.Services.Data.IProduct product, decimal amount, IBaseOrderBuilder order,
			Brarovo.CashServer.Services.Data.IProductSize size, IBaseOrderGuest guest, SessionContext context, IProduct apiProduct)
		{
			if (product.Deleted)
			{
				throw new CannotAddInactiveProductException(apiProduct);
			}
			if (product.CookingPlaceType == null)
			{
				throw new ConstraintViolationException(ConstraintViolationExceptionReason.TechCardError,
					"Product “{0}” ({1}) doesn't have cooking place type.", product.Name, product.Id);
			}
			if (!product.IsVisibleForCurrentDepartment())
			{
				throw new ConstraintViolationException(ConstraintViolationExceptionReason.InvalidParameters,
					"Cannot add product “{0}” ({1}): it's top parent group isn't allowed for current department.", product.Name, product.Id);
			}
			if (product.Type == ProductType.RATE)
			{
				throw new ConstraintViolationException("Product “{0}” ({1}) is service rate and therefore cannot be added to order directly.",
					product.Name, product.Id);
			}
			if (product.Type == ProductType.SERVICE && product.IsTimePayProduct)
			{
				throw new ConstraintViolationException("Product “{0}” ({1}) is time pay service and cannot be cooked and served. Use {2} method to add time pay services",
					product.Name, product.Id, nameof(AddOrderServiceItem));
			}
			// The rounding products are matched by predefined ids and can never be added through
			// this action.
			if (product.Id == PredefinedGuids.PRODUCT_ROUNDING_DOWN_GUID.Id || product.Id == PredefinedGuids.PRODUCT_ROUNDING_PRICE_PER_UNIT_GUID.Id)
			{
				throw new ConstraintViolationException("Cannot add product “{0}” ({1}): it's used only internally.", product.Name, product.Id);
			}
			// A guest from another order is treated as a bad argument, not a constraint violation,
			// so the caller gets an ArgumentException naming the guest parameter.
			if (!order.Guests.Contains(guest))
			{
				throw new ArgumentException(string.Format("Order №{0} ({1}) doesn't contain guest “{2}” ({3}).",
					order.Number, order.Id, guest.Name, guest.Id), nameof(guest));
			}
			// Products for purchase are rejected only when the order builder is a delivery order.
			if (product.IsForPurchase && order is IDeliveryOrderBuilder)
			{
				throw new ConstraintViolationException(string.Format("Delivery order №{0} ({1}) cannot contain product for purchase “{2}” ({3}).",
					order.Number, order.Id, product.Name, product.Id));
			}
			// Any product with a modifier schema must go through the compound-item method instead,
			// even with no modifiers chosen.
			var templateSchema = product.ModifierSchema;
			if (templateSchema != null)
			{
				throw new ConstraintViolationException("Product “{0}” ({1}) is bound to the template “{2}” ({3}), so it should be added using {4} method.",
					product.Name, product.Id, templateSchema.Name, templateSchema.Id, nameof(IxteMexApiV10::IxteMex.Api.Editors.IEditSession.AddOrderCompoundItem));
			}
			// Size must match scale exactly: no scale with a size fails, a scale with no size
			// fails, and a scale with a size from another scale fails; only no scale and no size,
			// or a size of the product's own scale, pass on.
			var scale = product.Scale;
			if (scale == null && size != null)
			{
				throw new ConstraintViolationException("Size “{0}” ({1}) is specified, but product “{2}” ({3}) hasn't scale.", size.Name, size.Id,
					product.Name, product.Id);
			}
			if (scale != null && size == null)
			{
				throw new ConstraintViolationException("Product “{0}” ({1}) has scale “{2}” ({3}), therefore product size must be specified.",
					product.Name, product.Id, scale.Name, scale.Id);
			}
			if (scale != null && size != null && size.Scale != scale)
			{
				throw new ConstraintViolationException("Size “{0}” ({1}) of scale “{2}” ({3}) is specified, but product “{4}” ({5}) has scale “{6}” ({7}).",
					size.Name, size.Id, size.Scale.Name, size.Scale.Id, product.Name, product.Id, scale.Name, scale.Id);
			}
			// A size can belong to the product's scale and still be refused when it is in the
			// product's disabled list.
			if (size != null && product.DisabledSizes.Contains(size))
			{
				throw new ConstraintViolationException("Size “{0}” ({1}) is disabled for product “{2}” ({3}).",
					size.Name, size.Id, product.Name, product.Id);
			}
			EditSessionWriter.CheckOrderStatusIsNew(order.Status);
			EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
			EditSessionWriter.CheckProductCourseAndOrderTypeCompatibility(course, product.Name, order);
			EditSessionWriter.CheckProductWithCommodityMarkAmount(product, amount);
			EditSessionWriter.CheckProductFractionalAmount(product, amount);
			// The stop list is consulted only when the cafe setup makes it strict; then a product
			// in the stop list for this size and amount needs CAN_SELL_STOP_LIST, otherwise it is
			// added without that check.
			if (ServiceFactory.Instance.Config.CafeSetup.Instance.StopListIsStrict
				&& ServiceFactory.Instance.StopList.IsInStopList(product, size, amount))
			{
				EditSessionWriter.CheckPermission(context.User, Permission.CAN_SELL_STOP_LIST,
					string.Format("Add product from stop list.{0}Product “{1}” ({2}){3}",
						Environment.NewLine,
						product.Name, product.Id, size != null ? $" with size “{size.Name}” ({size.Id})" : string.Empty));
			}
		}

		/// <summary>
		/// A new Guid is generated for each call, so the created item always gets a fresh id; the
		/// shared creation logic lives in the predefined-id action.
		/// </summary>
		private static ActionResult<IProductOrderItemBuilder> Apply(decimal amount, OrderItemCourse course, decimal? predefinedPrice, Brarovo.CashServer.Services.Data.IProduct product,
			IBaseOrderBuilder order, IBaseOrderGuest guest, Brarovo.CashServer.Services.Data.IProductSize size, SessionContext context)
		{
			return AddOrderProductItemWithPredefinedId.Apply(Guid.NewGuid(), amount, course, predefinedPrice, product, order, guest, size, context);
		}

		public decimal Amount { get; set; }
		public OrderItemCourse Course { get; set; }
		public decimal? PredefinedPrice { get; set; }
		public IProduct Product { get; set; }
		public IOrderStub Order { get; set; }
		public IOrderGuestItemStub Guest { get; set; }
		public IProductSize Size { get; set; }

		string IEditActionBase.Description => GetType().Name;

		/// <summary>
		/// A new-entity stub order has no Id yet, so nothing is locked for it; only an order stub
		/// that is an IEntity yields its id.
		/// </summary>
		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			if (Order is IEntity order)
			{
				yield return order.Id;
			}
		}

		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			// No permissions are declared here; order access and stop-list permissions are checked
			// in CheckArgumentsCore against cached entities.
			return Array.Empty<Permission>();
		}

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			var _ = Course;
			if (Product == null)
			{
				throw new ArgumentNullException("AddOrderProductItem.Product");
			}
			if (Order == null)
			{
				throw new ArgumentNullException("AddOrderProductItem.Order");
			}
			if (Guest == null)
			{
				throw new ArgumentNullException("AddOrderProductItem.Guest");
			}

			PreCheckArguments(Amount, Course, PredefinedPrice, Product, Order, Guest, Size);
		}

		private void PreCheckArguments([AutoGenerated] decimal amount, [AutoGenerated] OrderItemCourse course, [AutoGenerated] decimal? predefinedPrice,
			[AutoGenerated] IProduct product, [AutoGenerated] IOrderStub order, [AutoGenerated] IOrderGuestItemStub guest, [AutoGenerated] IProductSize size)
		{
			PreCheckArguments(amount, course, predefinedPrice, product);
		}

		private void CheckArguments([AutoGenerated] decimal amount, [AutoGenerated] OrderItemCourse course, [AutoGenerated] decimal? predefinedPrice,
			[AutoGenerated] Brarovo.CashServer.Services.Data.IProduct product, [AutoGenerated] IBaseOrderBuilder order,
			[AutoGenerated] IBaseOrderGuest guest, [AutoGenerated] Brarovo.CashServer.Services.Data.IProductSize size, SessionContext context)
		{
			// The API-level Product property is passed alongside the cached product so that the
			// inactive-product exception carries the object the caller supplied.
			CheckArgumentsCore(course, product, amount, order, size, guest, context, Product);
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities,
			IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			var amount = Amount;
			var course = Course;
			var predefinedPrice = PredefinedPrice;
			var cachedProduct = EditSessionWriter.GetProduct(Product);
			// Orders are resolved through createdEntities as well as the cache, which lets this
			// action target an order created by an earlier action in the same session.
			var cachedOrder = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
			// The conversion is passed as a delegate, so GetOrderGuestItem decides whether to call
			// it; when it runs, it builds the guest from the stub against the order already
			// resolved above.
			var cachedGuest = EditSessionWriter.GetOrderGuestItem(createdEntities, Guest, () => EditSessionWriter.ConvertOrderGuestItem(Guest, cachedOrder));
			// A null Size stays null; the scale rule in CheckArgumentsCore then decides whether
			// that is allowed for this product.
			var cachedSize = Size == null ? null : EditSessionWriter.GetProductSize(Size);

			// All rules are re-checked on the resolved entities before the order is changed, so a
			// failure leaves the order untouched.
			CheckArguments(amount, course, predefinedPrice, cachedProduct, cachedOrder, cachedGuest, cachedSize, context);

			var productOrderItem = Apply(amount, course, predefinedPrice, cachedProduct, cachedOrder, cachedGuest, cachedSize, context);

			// Keying both maps by the action index i is what lets later actions resolve a stub
			// that points to the item created here.
			createdEntities[i] = productOrderItem.Entity;
			actionNumbersToCreatedApiEntities[i] = productOrderItem;
			// Registering the order as changed keeps the modification in the cached state of the
			// session.
			context.CachedEntities.AddChangedOrder(cachedOrder);
		}

		/// <summary>
		/// A new-entity order stub is checked against the session number and action index, and any
		/// other order must be an existing base order entity; the guest is checked only when it is
		/// a new stub.
		/// </summary>
		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			if (Order is INewEntityStub)
			{
				EditSessionWriter.CheckNewEntityStub((NewEntityStub) Order, sessionNumber, actionIndex);
			}
			else
			{
				EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
			}
			if (Guest is INewEntityStub)
			{
				EditSessionWriter.CheckNewEntityStub((NewEntityStub) Guest, sessionNumber, actionIndex);
			}
		}

		/// <summary>
		/// Each stub is shown by its Id when it is an entity; otherwise its own ToString is used,
		/// and "null" when it is missing.
		/// </summary>
		public override string ToString() => $"{GetType().Name}: Amount=\"{Amount}\", Course=\"{Course}\", PredefinedPrice=\"{PredefinedPrice}\", Product=\"{Product?.Id.ToString() ?? "null"}\", Order=\"{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\", Guest=\"{(Guest as IEntity)?.Id.ToString() ?? Guest?.ToString() ?? "null"}\", Size=\"{Size?.Id.ToString() ?? "null"}\"";
	}
}
