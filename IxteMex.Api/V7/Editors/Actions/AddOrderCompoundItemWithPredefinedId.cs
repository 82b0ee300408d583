/*
 * Adds a compound order item (one bound to the product's modifier schema) under a caller-chosen
 * Id, as one action of an edit session. CheckEntityStubs and PreCheckArguments check the API-level
 * arguments: the stubs, the non-null fields, the non-empty Id and the course. WriteChanges then
 * resolves the stubs to server entities and runs CheckArgumentsCore, so a failing check throws
 * before ApplyCore changes the order. ApplyCore builds the item and adds it to the order.
 * WriteChanges stores the result under the action index and marks the order as changed.
 * AddOrderCompoundItem calls the three static Core methods too, passing Guid.NewGuid() as the Id.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Editors.Stubs;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMex.Api.V7.Data;
using Brarovo.CashServer.Services.Extensions;

namespace IxteMex.Api.V7.Editors.Actions {
	/// <summary>
	/// Adds compound order item with specified Id (can be added directly or in combo).
	/// </summary>
	[Serializable]
	internal sealed class AddOrderCompoundItemWithPredefinedId : IEditActionBase {
		/// <summary>
		/// Gets or sets new identifier, that will be assigned for new order compound item.
		/// The Id cannot be Guid.Empty.
		/// </summary>
		public Guid Id { get; set; }

		/// <summary>
		/// Gets or sets the course, which contains new item.
		/// </summary>
		public OrderItemCourse Course { get; set; }

		/// <summary>
		/// Gets or sets the product, that new item will represent,
		/// force to non-portioned weight. To specify portioned weight use the IProduct.Size.
		/// Product must admit cooking and serving (i.e. type must be DISH, GOOD, MODIFIER or SERVICE);
		/// timepay (pay per hour) services are prohibited too.
		/// </summary>
		public IxteMexApiV7::IxteMex.Api.Data.Assortment.IProduct Product { get; set; }

		/// <summary>
		/// Gets or sets the order in which the new item will be placed.
		/// </summary>
		public IOrderStub Order { get; set; }

		/// <summary>
		/// Gets or sets the guest, for which the new item will be placed.
		/// </summary>
		public IOrderGuestItemStub Guest { get; set; }

		/// <summary>
		/// Gets or sets the product size, if product is portionable.
		/// </summary>
		public IxteMexApiV7::IxteMex.Api.Data.Assortment.IProductSize Size { get; set; }

		string IEditActionBase.Description { get { return GetType().Name; } }

		/// <summary>
		/// Yields the order's Id only when the Order stub is an IEntity; any other stub yields
		/// nothing.
		/// </summary>
		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds() {
			if (Order is IEntity entity) {
				yield return entity.Id;
			}
		}

		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() {
			return Enumerable.Empty<Permission>();
		}

		/// <summary>
		/// Product, Order and Guest are rejected before any lookup. Size may stay null because its
		/// presence is checked later against the template's scale.
		/// </summary>
		void IEditActionBase.PreCheckArguments(SessionContext context) {
			_ = Course;
			if(Product == null) {
				throw new ArgumentNullException($"{nameof(AddOrderCompoundItem)}.{nameof(Product)}");
			}
			if(Order == null) {
				throw new ArgumentNullException($"{nameof(AddOrderCompoundItem)}.{nameof(Order)}");
			}
			if(Guest == null) {
				throw new ArgumentNullException($"{nameof(AddOrderCompoundItem)}.{nameof(Guest)}");
			}
			PreCheckArguments(Id, Course, Product, Order, Guest, Size);
		}

		private void PreCheckArguments(Guid id, OrderItemCourse course, IxteMexApiV7::IxteMex.Api.Data.Assortment.IProduct product, IOrderStub order,
			IOrderGuestItemStub guest, IxteMexApiV7::IxteMex.Api.Data.Assortment.IProductSize size) {
			// The Id goes unchanged into GetNewCompoundOrderItem in ApplyCore, so Guid.Empty is
			// rejected here, before any entity is resolved.
			if (id == Guid.Empty)
				throw new ArgumentOutOfRangeException(nameof(id), id, "Id of order compound item cannot be Guid.Empty.");
			PreCheckArgumentsCore(course);
		}
		
		/// <summary>
		/// Kept static and internal so AddOrderCompoundItem runs the same course check.
		/// </summary>
		internal static void PreCheckArgumentsCore(OrderItemCourse course) => EditSessionWriter.CheckProductCourse(course);

		/// <summary>
		/// Only the product, order, size, guest, context and API Product reach the shared check; id
		/// and course were already checked in PreCheckArguments.
		/// </summary>
		private void CheckArguments(Guid id, OrderItemCourse course, IProduct product, IBaseOrderBuilder order,
			IBaseOrderGuest guest, IProductSize size, SessionContext context) =>
			CheckArgumentsCore(product, order, size, guest, context, Product);

		/// <summary>
		/// The checks run in a fixed order and the first one that fails throws. apiProduct is used
		/// only to build the inactive-product exception.
		/// </summary>
		internal static void CheckArgumentsCore(IProduct product, IBaseOrderBuilder order, IProductSize size,
			IBaseOrderGuest guest, SessionContext context, IxteMexApiV7::IxteMex.Api.Data.Assortment.IProduct apiProduct) {
			
			if(product.Deleted) {
				throw new CannotAddInactiveProductException(apiProduct);
			}
			if(product.CookingPlaceType == null) {
				throw new ConstraintViolationException("Product “{0}” ({1}) doesn't have cooking place type.",
					product.Name, product.Id);
			}
			if(!product.IsVisibleForCurrentDepartment()) {
				throw new ConstraintViolationException("Cannot add product “{0}” ({1}): it's top parent group isn't allowed for current department.",
					product.Name, product.Id);
			}
			if(product.Type == ProductType.RATE) {
				throw new ConstraintViolationException("Product “{0}” ({1}) is service rate and therefore cannot be added to order directly.", 
					product.Name, product.Id);
			}
			if(product.Type == ProductType.SERVICE && product.IsTimePayProduct) {
				throw new ConstraintViolationException(
					"Product “{0}” ({1}) is time pay service and cannot be cooked and served. Use {2} method to add time pay services",
					product.Name, product.Id, nameof(AddOrderServiceItem));
			}
			// The two predefined rounding products are refused by Id, even when they pass every
			// earlier check.
			if(product.Id == PredefinedGuids.PRODUCT_ROUNDING_DOWN_GUID.Id
				|| product.Id == PredefinedGuids.PRODUCT_ROUNDING_PRICE_PER_UNIT_GUID.Id) {
				throw new ConstraintViolationException("Cannot add product “{0}” ({1}): it's used only internally.", 
					product.Name, product.Id);
			}
			// The resolved guest must belong to the resolved order's guest collection.
			if(!order.Guests.Contains(guest)) {
				throw new ArgumentException(string.Format("Order №{0} ({1}) doesn't contain guest “{2}” ({3}).", order.Number, order.Id,
					guest.Name, guest.Id), "guest");
			}
			// The product needs a modifier schema, and ApplyCore passes that schema to the new
			// item. The schema's scale and the size must be both present or both absent. For
			// example, a schema without a scale and a given size throws the first error below.
			var template = product.ModifierSchema;
			if(template == null) {
				throw new ConstraintViolationException(
					"Product “{0}” ({1}) isn't bound to any template, " +
					"so it can't be added to the order as compound item.",
					product.Name, product.Id);
			}
			var scale = template.Scale;
			if(scale == null && size != null) {
				throw new ConstraintViolationException(
					"Size “{0}” ({1}) is specified, but template “{2}” ({3}) hasn't scale.",
					size.Name, size.Id, template.Name, template.Id);
			}
			if(scale != null && size == null) {
				throw new ConstraintViolationException(
					"Template “{0}” ({1}) has scale “{2}” ({3}), therefore product size must be specified.",
					template.Name, template.Id, scale.Name, scale.Id);
			}
			// When both are present, the size must belong to the schema's scale.
			if(scale != null && size != null && size.Scale != scale) {
				throw new ConstraintViolationException(
					"Size “{0}” ({1}) of scale “{2}” ({3}) is specified, but template “{4}” ({5}) has scale “{6}” ({7}).",
					size.Name, size.Id, size.Scale.Name, size.Scale.Id, template.Name, template.Id, scale.Name,
					scale.Id);
			}
			// The order-status and user-access checks come last, after all product, guest and
			// template checks.
			EditSessionWriter.CheckOrderStatusIsNew(order.Status);
			EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
		}

		private ActionResult<ICompoundOrderItemBuilder> Apply(Guid id, OrderItemCourse course, IProduct product, IBaseOrderBuilder order,
			IBaseOrderGuest guest, IProductSize size, SessionContext context) =>
			ApplyCore(id, course, product, order, guest, size, context);

		internal static ActionResult<ICompoundOrderItemBuilder> ApplyCore(Guid id, OrderItemCourse course, IProduct product,
			IBaseOrderBuilder order, IBaseOrderGuest guest,
			IProductSize size, SessionContext context) {
			// The item takes the product, the order's restaurant section and the product's
			// modifier schema.
			var newItem = ServiceFactory.Instance.Orders.GetNewCompoundOrderItem(id,
				product, order.RestaurantSection, product.ModifierSchema, null, null, false);
			// The session user becomes the item's waiter.
			newItem.Waiter = context.User;
			newItem.GuestId = guest.Id;
			// A course cast to -1 means the default course for this product and order; any other
			// value is stored as its integer. For example, a course whose value is 2 sets Course
			// to 2.
			newItem.Course = (int)course == -1
				? ServiceFactory.Instance.Products.GetDefaultCourseFor(product, order)
				: (int)course;
			newItem.ProductSize = size;
			// The item is added to the order only after all its fields are set.
			ServiceFactory.Instance.Orders.AddItem(order, newItem);
			return ActionResult.FromOrderElement(order, newItem, p => p.CreateFrom, context);
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, Object> createdEntities,
			IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i) {
			// The order is resolved before the guest because the guest's fallback conversion takes
			// the resolved order. createdEntities is passed to the lookups so stubs can point at
			// entities created by earlier actions.
			var id = Id;
			var course = Course;
			var product = EditSessionWriter.GetProduct(Product);
			var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
			var guest = EditSessionWriter.GetOrderGuestItem(createdEntities, Guest, () => EditSessionWriter.ConvertOrderGuestItem(Guest, order));
			var size = Size == null ? null : EditSessionWriter.GetProductSize(Size);
			CheckArguments(id, course, product, order, guest, size, context);
			var result = Apply(id, course, product, order, guest, size, context);
			// The result is stored under action index i so later actions can resolve their stubs
			// to the new item.
			createdEntities[i] = result.Entity;
			actionNumbersToCreatedApiEntities[i] = result;
			context.CachedEntities.AddChangedOrder(order);
		}

		/// <summary>
		/// A new Order stub is checked against the session and action numbers, and an existing one
		/// is checked as an IBaseOrderEntity. The Guest stub is checked only when it is new.
		/// </summary>
		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex) {
			if(Order is INewEntityStub) {
				EditSessionWriter.CheckNewEntityStub((NewEntityStub) Order, sessionNumber, actionIndex);
			} else {
				EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
			}

			if(Guest is INewEntityStub) {
				EditSessionWriter.CheckNewEntityStub((NewEntityStub) Guest, sessionNumber, actionIndex);
			}
		}

		/// <summary>Returns a <see cref="string" /> that represents this instance.</summary>
		/// <returns>A <see cref="string" /> that represents this instance.</returns>
		public override string ToString() =>
			$"{GetType().Name}: Id=\"{Id}\", Course=\"{Course}\", Product=\"{Product?.Id.ToString() ?? Product?.ToString() ?? "null"}\", Order=\"{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\", Guest=\"{(Guest as IEntity)?.Id.ToString() ?? Guest?.ToString() ?? "null"}\", Size=\"{Size?.Id.ToString() ?? Size?.ToString() ?? "null"}\"";
	}
}
