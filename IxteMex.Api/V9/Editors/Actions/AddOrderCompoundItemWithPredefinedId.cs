/*
 * Adds a compound order item, a product bound to a modifier schema, to an order under an id the
 * caller supplies. PreCheckArguments and CheckEntityStubs validate the API-level properties and
 * stubs first. WriteChanges then resolves those stubs to cash-server objects, runs the domain
 * checks in CheckArguments, and builds the item through Apply. The result is stored under the
 * action index in the createdEntities and actionNumbersToCreatedApiEntities dictionaries, and
 * GetOrder and GetOrderGuestItem read createdEntities when resolving stubs. The SessionContext
 * carries the user, the cached entities and the set of used predefined ids across these calls.
 */
extern alias IxteMexApiV9;
namespace IxteMex.Api.V9.Editors.Actions {
	using Brarovo.CashServer.Services;
	using Brarovo.CashServer.Services.EntityBuilders.Orders;
	using Brarovo.Data;
	using IEntity = IxteMexApiV9::IxteMex.Api.Data.Common.IEntity;
	using Brarovo.Framework.Data;
	using IxteMexApiV9::IxteMex.Api.Data.Assortment;
	using IxteMexApiV9::IxteMex.Api.Data.Common;
	using IxteMexApiV9::IxteMex.Api.Data.Orders;
	using IxteMexApiV9::IxteMex.Api.Editors.Stubs;
	using IxteMexApiV9::IxteMex.Api.Exceptions;
	using IxteMex.Api.Extensions;
	using IxteMex.Api.V9.Data;

	using System;
	using System.Collections.Generic;
	using System.Linq;

	using CashServerData = Brarovo.CashServer.Services.Data;
	using CashServerExtensions = Brarovo.CashServer.Services.Extensions;
	using ProductType = Brarovo.Data.ProductType;

	/// <summary>
	/// The public properties hold API-level values; the matching cash-server objects are looked up
	/// only inside WriteChanges.
	/// </summary>
	[System.SerializableAttribute]
	sealed class AddOrderCompoundItemWithPredefinedId : IEditActionBase {
		/// <summary>
		/// ApplyCore and the Core checks are internal static and take every input as a parameter,
		/// so they read no instance state.
		/// </summary>
		ActionResult<ICompoundOrderItemBuilder> Apply(Guid id, OrderItemCourse course, CashServerData.IProduct product, IBaseOrderBuilder order, CashServerData.IBaseOrderGuest guest, CashServerData.IProductSize size, SessionContext context)
			=> ApplyCore(id, course, product, order, guest, size, context);

		internal static void PreCheckArgumentsCore(OrderItemCourse course) => EditSessionWriter.CheckProductCourse(course);

		/// <summary>
		/// Checks run in a fixed order: product state first, then guest membership, then schema and
		/// size consistency, and order status and access last. apiProduct is used only for the
		/// inactive-product exception.
		/// </summary>
		internal static void CheckArgumentsCore(CashServerData.IProduct product, IBaseOrderBuilder order, CashServerData.IProductSize size, CashServerData.IBaseOrderGuest guest, SessionContext context, IProduct apiProduct) {
			if(product.Deleted) {
				throw new CannotAddInactiveProductException(apiProduct);
			}

			if(product.CookingPlaceType == null) {
				throw new ConstraintViolationException(ConstraintViolationExceptionReason.CannotBeCookedAndServed, "Product “{0}” ({1}) doesn't have cooking place type.", product.Name, product.Id);
			}

			if(!CashServerExtensions.ProductExtensions.IsVisibleForCurrentDepartment(product)) {
				throw new ConstraintViolationException(ConstraintViolationExceptionReason.RootGroupNotAllowed, "Cannot add product “{0}” ({1}): it's top parent group isn't allowed for current department.", product.Name, product.Id);
			}

			if(product.Type == ProductType.RATE) {
				throw new ConstraintViolationException("Product “{0}” ({1}) is service rate and therefore cannot be added to order directly.", product.Name, product.Id);
			}

			if(product.Type == ProductType.SERVICE && product.IsTimePayProduct) {
				throw new ConstraintViolationException("Product “{0}” ({1}) is time pay service and cannot be cooked and served. Use {2} method to add time pay services", product.Name, product.Id, nameof(AddOrderServiceItem));
			}

			// The two predefined rounding products are rejected even though they pass every
			// earlier product check.
			if(product.Id == PredefinedGuids.PRODUCT_ROUNDING_DOWN_GUID.Id || product.Id == PredefinedGuids.PRODUCT_ROUNDING_PRICE_PER_UNIT_GUID.Id) {
				throw new ConstraintViolationException("Cannot add product “{0}” ({1}): it's used only internally.", product.Name, product.Id);
			}

			// A guest outside this order raises ArgumentException rather than a constraint
			// violation.
			if(!order.Guests.Contains(guest)) {
				throw new ArgumentException($"Order №{order.Number} ({order.Id}) doesn't contain guest “{guest.Name}” ({guest.Id}).", "guest");
			}

			// A size is allowed only when the schema has a scale, and it must then belong to that
			// scale. If the schema has no scale and a size is given, the first check throws. If
			// the schema has scale S and the size belongs to scale T, the third check throws.
			var modifierSchema = product.ModifierSchema ?? throw new ConstraintViolationException("Product “{0}” ({1}) isn't bound to any template, so it can't be added to the order as compound item.", product.Name, product.Id);
			var scale = modifierSchema.Scale;
			if(scale == null && size != null) {
				throw new ConstraintViolationException("Size “{0}” ({1}) is specified, but template “{2}” ({3}) hasn't scale.", size.Name, size.Id, modifierSchema.Name, modifierSchema.Id);
			}
			if(scale != null && size == null) {
				throw new ConstraintViolationException("Template “{0}” ({1}) has scale “{2}” ({3}), therefore product size must be specified.", modifierSchema.Name, modifierSchema.Id, scale.Name, scale.Id);
			}
			if(scale != null && size != null && size.Scale != scale) {
				throw new ConstraintViolationException("Size “{0}” ({1}) of scale “{2}” ({3}) is specified, but template “{4}” ({5}) has scale “{6}” ({7}).", size.Name, size.Id, size.Scale.Name, size.Scale.Id, modifierSchema.Name, modifierSchema.Id, scale.Name, scale.Id);
			}

			EditSessionWriter.CheckOrderStatusIsNew(order.Status);
			EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
		}

		internal static ActionResult<ICompoundOrderItemBuilder> ApplyCore(Guid id, OrderItemCourse course, CashServerData.IProduct product, IBaseOrderBuilder order, CashServerData.IBaseOrderGuest guest, CashServerData.IProductSize size, SessionContext context) {
			// The caller's id becomes the item's id, and the product's own modifier schema is
			// passed as the template.
			var compoundOrderItem = ServiceFactory.Instance.Orders.GetNewCompoundOrderItem(id, product, order.RestaurantSection, product.ModifierSchema, null, null, false);
			compoundOrderItem.Waiter = context.User;
			compoundOrderItem.GuestId = guest.Id;
			// A course of -1 asks the product service for the default course for this product and
			// order; any other value, such as 2, is stored as the int 2.
			compoundOrderItem.Course = (int)course == -1 ? ServiceFactory.Instance.Products.GetDefaultCourseFor(product, order) : (int)course;
			compoundOrderItem.ProductSize = size;
			ServiceFactory.Instance.Orders.AddItem(order, compoundOrderItem);
			// The result pairs the order with the new element and is what WriteChanges stores for
			// the action index.
			return ActionResult.FromOrderElement(order, compoundOrderItem, p => p.CreateFrom, context, true);
		}

		public Guid Id { get; set; }
		public OrderItemCourse Course { get; set; }
		public IProduct Product { get; set; }
		public IOrderStub Order { get; set; }
		public IOrderGuestItemStub Guest { get; set; }
		public IProductSize Size { get; set; }

		/// <summary>
		/// The description is just the class name.
		/// </summary>
		string IEditActionBase.Description => GetType().Name;

		/// <summary>
		/// Only the order is locked, and only when it is an IEntity; a new order stub yields no id
		/// to lock.
		/// </summary>
		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds() {
			if(Order is IEntity entity) {
				yield return entity.Id;
			}
		}

		/// <summary>
		/// No extra permission is demanded here; order access is checked by
		/// CheckOrderAccessPermissions during CheckArguments.
		/// </summary>
		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
			=> Array.Empty<Permission>();

		void IEditActionBase.PreCheckArguments(SessionContext context) {
			var _ = Course;
			// Product, Order and Guest are required. Size may stay null and is only demanded
			// later, when the product's schema has a scale.
			if(Product is null) {
				throw new ArgumentNullException(nameof(AddOrderCompoundItem) + '.' + nameof(Product));
			}
			if(Order is null) {
				throw new ArgumentNullException(nameof(AddOrderCompoundItem) + '.' + nameof(Order));
			}
			if(Guest is null) {
				throw new ArgumentNullException(nameof(AddOrderCompoundItem) + '.' + nameof(Guest));
			}
			PreCheckArguments(Id, Course, Product, Order, Guest, Size);
		}

		/// <summary>
		/// The caller-supplied id must not be Guid.Empty; the course check is delegated to
		/// EditSessionWriter.
		/// </summary>
		void PreCheckArguments([AutoGenerated] Guid id, [AutoGenerated] OrderItemCourse course, [AutoGenerated] IProduct product, [AutoGenerated] IOrderStub order, [AutoGenerated] IOrderGuestItemStub guest, [AutoGenerated] IProductSize size) {
			if(id == Guid.Empty) {
				throw new ArgumentOutOfRangeException(nameof(id), id, "Id of order compound item cannot be Guid.Empty.");
			}
			PreCheckArgumentsCore(course);
		}

		void CheckArguments([AutoGenerated] Guid id, [AutoGenerated] OrderItemCourse course, [AutoGenerated] CashServerData.IProduct product, [AutoGenerated] IBaseOrderBuilder order, [AutoGenerated] CashServerData.IBaseOrderGuest guest, [AutoGenerated] CashServerData.IProductSize size, SessionContext context) {
			// The id is added to UsedPredefinedId before the domain checks, so it is recorded even
			// when a check then throws.
			context.UsedPredefinedId.Add(id);
			CheckArgumentsCore(product, order, size, guest, context, Product);
		}

		/// <summary>
		/// The steps run in order: resolve the stubs, check, apply, store the result at index i,
		/// and mark the order changed. Any exception leaves both dictionaries untouched for i.
		/// </summary>
		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i) {
			var id = Id;
			var orderItemCourse = Course;
			var product = EditSessionWriter.GetProduct(Product);
			var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
			// When the guest stub is not among createdEntities, the factory converts it against
			// the already resolved order.
			var guest = EditSessionWriter.GetOrderGuestItem(createdEntities, Guest, () => EditSessionWriter.ConvertOrderGuestItem(Guest, order));
			// Size is optional, so it is resolved only when set.
			var size = Size is null ? null : EditSessionWriter.GetProductSize(Size);
			CheckArguments(id, orderItemCourse, product, order, guest, size, context);
			var result = Apply(id, orderItemCourse, product, order, guest, size, context);
			createdEntities[i] = result.Entity;
			actionNumbersToCreatedApiEntities[i] = result;
			// Registers the order in the session cache as changed once the item has been added.
			context.CachedEntities.AddChangedOrder(order);
		}

		/// <summary>
		/// The order stub is either a new stub, checked against the session and action position, or
		/// an existing stub that must refer to a base order entity. The guest is checked only when
		/// it is a new stub.
		/// </summary>
		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex) {
			if(Order is INewEntityStub) {
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
			} else {
				EditSessionWriter.CheckExistingEntityStub<CashServerData.Orders.IBaseOrderEntity>(Order);
			}
			if(Guest is INewEntityStub) {
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)Guest, sessionNumber, actionIndex);
			}
		}

		/// <summary>
		/// Each reference prints its id when it is an entity, otherwise its own ToString, otherwise
		/// "null".
		/// </summary>
		public override string ToString() => $"{GetType().Name}: Id=\"{Id}\", Course=\"{Course}\", Product=\"{((IEntity)Product)?.Id.ToString() ?? Product?.ToString() ?? "null"}\", Order=\"{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\", Guest=\"{(Guest as IEntity)?.Id.ToString() ?? Guest?.ToString() ?? "null"}\", Size=\"{((IEntity)Size)?.Id.ToString() ?? Size?.ToString() ?? "null"}\"";
	}
}
