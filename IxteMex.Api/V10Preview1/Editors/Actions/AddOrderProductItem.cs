/*
 * Represents a serializable edit action that adds a plain product to an order for one guest. Cheap
 * argument checks run first, without server lookups: the interface PreCheckArguments rejects a
 * missing product, order or guest, then validates amount, course and predefined price.
 * CheckEntityStubs checks the order and guest stubs against the session and action index.
 * WriteChanges turns the API objects into server entities and runs the full product, order and
 * permission rules in CheckArgumentsCore. It then calls Apply, stores the result under the action
 * index and marks the order as changed.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using ServerData = Brarovo.CashServer.Services.Data;
using R = Brarovo.Data;

namespace IxteMex.Api.V10Preview1.Editors.Actions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
  /// <summary>
  /// Добавление блюда в заказ.
  /// </summary>
  [Serializable]
  sealed class AddOrderProductItem : IEditActionBase
  {
    /// <summary>
    /// Checks only values that need no server entities: amount, course and the optional predefined
    /// price, each through an EditSessionWriter helper.
    /// </summary>
    internal static void PreCheckArguments(decimal amount, OrderItemCourse course, decimal? predefinedPrice, IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProduct product)
    {
      EditSessionWriter.CheckProductAmount(amount);
      EditSessionWriter.CheckProductCourse(course);
      EditSessionWriter.CheckPredefinedPrice(predefinedPrice);
    }
    /// <summary>
    /// Runs against resolved server entities and throws on the first rule that fails, in this
    /// order: product state and kind, guest membership, delivery restriction, modifier template,
    /// scale and size, order status and access, then the stop list. apiProduct is used only to
    /// build CannotAddInactiveProductException.
    /// </summary>
    internal static void CheckArgumentsCore(OrderItemCourse course, ServerData.IProduct product, decimal amount, IBaseOrderBuilder order, ServerData.IProductSize size, ServerData.IBaseOrderGuest guest, SessionContext context,
                                            IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProduct apiProduct) 
    {
      if (product.Deleted) throw new CannotAddInactiveProductException(apiProduct);
      if (product.CookingPlaceType == null)
        throw new ConstraintViolationException(ConstraintViolationExceptionReason.ProductDoesntHaveCookingPlace,
          "Product “{0}” ({1}) doesn't have cooking place type.", product.Name, product.Id);
      if (!product.IsVisibleForCurrentDepartment())
        throw new ConstraintViolationException(ConstraintViolationExceptionReason.ProductIsForbiddenForDepartment,
          "Cannot add product “{0}” ({1}): it's top parent group isn't allowed for current department.", product.Name,
          product.Id);

      if (product.Type == R.ProductType.RATE)
        throw new ConstraintViolationException(
          "Product “{0}” ({1}) is service rate and therefore cannot be added to order directly.", product.Name,
          product.Id);
      // Only time-pay services are rejected here and sent to AddOrderServiceItem; services without
      // time pay pass this check.
      if (product.Type == R.ProductType.SERVICE && product.IsTimePayProduct)
        throw new ConstraintViolationException(
          "Product “{0}” ({1}) is time pay service and cannot be cooked and served. Use {2} method to add time pay services",
          product.Name, product.Id, nameof(AddOrderServiceItem));
      // The two predefined rounding products are recognised by Id and cannot be added by hand.
      if (product.Id == R.PredefinedGuids.PRODUCT_ROUNDING_DOWN_GUID.Id ||
          product.Id == R.PredefinedGuids.PRODUCT_ROUNDING_PRICE_PER_UNIT_GUID.Id)
        throw new ConstraintViolationException(
          "Cannot add product “{0}” ({1}): it's used only internally.", product.Name, product.Id);
      // The guest must already be in the order's guest list; this fails as an ArgumentException
      // naming the "guest" parameter, not as a constraint violation.
      if (!order.Guests.Contains(guest))
        throw new ArgumentException(
          String.Format("Order №{0} ({1}) doesn't contain guest “{2}” ({3}).", order.Number, order.Id, guest.Name,
            guest.Id), "guest");

      // Products for purchase are refused only when the order builder is a delivery order.
      if (product.IsForPurchase && order is IDeliveryOrderBuilder)
        throw new IxteMexApiV10Preview1::IxteMex.Api.Exceptions.ConstraintViolationException(String.Format(
          "Delivery order №{0} ({1}) cannot contain product for purchase “{2}” ({3}).",
          order.Number, order.Id, product.Name, product.Id));

      // A product bound to a modifier schema must be added as a compound item instead.
      ServerData.IModifierSchema modifierSchema = product.ModifierSchema;
      if (modifierSchema != null)
        throw new ConstraintViolationException(
          "Product “{0}” ({1}) is bound to the template “{2}” ({3}), so it should be added using {4} method.",
          product.Name, product.Id, modifierSchema.Name, modifierSchema.Id, nameof(AddOrderCompoundItem));

      // Scale and size must agree: with no scale, no size is allowed; with a scale, a size is
      // required and must belong to that scale. For example, a product on scale A given a size
      // from scale B fails the third check.
      ServerData.IProductScale productScale = product.Scale;
      if (productScale == null && size != null)
        throw new ConstraintViolationException("Size “{0}” ({1}) is specified, but product “{2}” ({3}) hasn't scale.",
          size.Name, size.Id, product.Name, product.Id);
      if (productScale != null && size == null)
        throw new ConstraintViolationException(
          "Product “{0}” ({1}) has scale “{2}” ({3}), therefore product size must be specified.", product.Name,
          product.Id, productScale.Name, productScale.Id);
      if (productScale != null && size != null && size.Scale != productScale)
        throw new ConstraintViolationException(
          "Size “{0}” ({1}) of scale “{2}” ({3}) is specified, but product “{4}” ({5}) has scale “{6}” ({7}).",
          size.Name, size.Id, size.Scale.Name, size.Scale.Id, product.Name, product.Id, productScale.Name,
          productScale.Id);

      // A size that matches the scale can still be disabled for this particular product.
      if (size != null && product.DisabledSizes.Contains(size))
        throw new ConstraintViolationException("Size “{0}” ({1}) is disabled for product “{2}” ({3}).", size.Name,
          size.Id, product.Name, product.Id);

      EditSessionWriter.CheckOrderStatusIsNew(order.Status);
      EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
      EditSessionWriter.CheckProductCourseAndOrderTypeCompatibility(course, product.Name, order);
      EditSessionWriter.CheckProductWithCommodityMarkAmount(product, amount);
      EditSessionWriter.CheckProductFractionalAmount(product, amount);

      // The stop list is consulted only when the cafe setup makes it strict, because && skips
      // IsInStopList otherwise. A product that is in the list then needs CAN_SELL_STOP_LIST, and
      // the message adds the size only when one is given.
      if (ServiceFactory.Instance.Config.CafeSetup.Instance.StopListIsStrict && ServiceFactory.Instance.StopList.IsInStopList(product, size, amount))
        EditSessionWriter.CheckPermission(context.User, R.Permission.CAN_SELL_STOP_LIST,
          string.Format("Add product from stop list." +
                        "{0}Product “{1}” ({2}){3}", Environment.NewLine, product.Name, product.Id,
            size != null ? string.Format(" with size “{0}” ({1})", size.Name, size.Id) : string.Empty));
    }

    /// <summary>
    /// Generates a fresh Guid on every call, so each write creates an item with a new id.
    /// </summary>
    static ActionResult<IProductOrderItemBuilder> Apply(decimal amount, OrderItemCourse course, decimal? predefinedPrice, ServerData.IProduct product, IBaseOrderBuilder order, ServerData.IBaseOrderGuest guest, ServerData.IProductSize size, SessionContext context)
    {
      return AddOrderProductItemWithPredefinedId.Apply(Guid.NewGuid(), amount, course, predefinedPrice, product, order,
        guest, size, context);
    }

    /// <summary>
    /// Serialized action state filled by the caller; Product, Order and Guest are required, Size
    /// may be null.
    /// </summary>
    public decimal Amount { get; set; }

    public OrderItemCourse Course { get; set; }

    public decimal? PredefinedPrice { get; set; }

    public IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProduct Product { get; set; }

    public IOrderStub Order { get; set; }

    public IOrderGuestItemStub Guest { get; set; }

    public IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductSize Size { get; set; }

    #region IEditActionBase implementation
    string IEditActionBase.Description { get { return GetType().Name; } }

    /// <summary>
    /// Yields the order id for locking only when Order is an IEntity; otherwise nothing is locked.
    /// </summary>
    IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
    {
      if (Order is IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity)
        yield return Order.Id;
    }

    /// <summary>
    /// Nothing is demanded up front; order access and stop-list permissions are checked later in
    /// CheckArgumentsCore.
    /// </summary>
    IEnumerable<R.Permission> IEditActionBase.GetRequiredPermissions()
    {
      return Array.Empty<R.Permission>();
    }

    void IEditActionBase.PreCheckArguments(SessionContext context)
    {
      // Null checks run before the value checks; Size is not checked because it is optional.
      if (Product == null) throw new ArgumentNullException("AddOrderProductItem.Product");
      if (Order == null) throw new ArgumentNullException("AddOrderProductItem.Order");
      if (Guest == null) throw new ArgumentNullException("AddOrderProductItem.Guest");

      PreCheckArguments(Amount, Course, PredefinedPrice, Product, Order, Guest, Size);
    }
    /// <summary>
    /// Passes only amount, course, predefined price and product on to the static check.
    /// </summary>
    void PreCheckArguments([AutoGenerated] decimal amount, [AutoGenerated] OrderItemCourse course, [AutoGenerated] decimal? predefinedPrice, [AutoGenerated] IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProduct product, [AutoGenerated] IOrderStub order, [AutoGenerated] IOrderGuestItemStub guest, [AutoGenerated] IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductSize size)
    {
      PreCheckArguments(amount, course, predefinedPrice, product);
    }

    /// <summary>
    /// Supplies the Product property as the API-side product used in the inactive-product
    /// exception.
    /// </summary>
    void CheckArguments([AutoGenerated] decimal amount, [AutoGenerated] OrderItemCourse course, [AutoGenerated] decimal? predefinedPrice, [AutoGenerated] ServerData.IProduct product, [AutoGenerated] IBaseOrderBuilder order, [AutoGenerated] ServerData.IBaseOrderGuest guest, [AutoGenerated] ServerData.IProductSize size, SessionContext context)
    {
      CheckArgumentsCore(course, product, amount, order, size, guest, context, Product);
    }

    void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
    {
      // The order is resolved before the guest because converting a new guest stub needs the
      // resolved order p4. Passing createdEntities lets stubs created by earlier actions in the
      // same session resolve.
      var p0 = Amount;
      var p1 = Course;
      var p2 = PredefinedPrice;
      var p3 = EditSessionWriter.GetProduct(Product);
      var p4 = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
      var p5 = EditSessionWriter.GetOrderGuestItem(createdEntities, Guest, () => EditSessionWriter.ConvertOrderGuestItem(Guest, p4));
      var p6 = Size == null ? null : EditSessionWriter.GetProductSize(Size);
      // Validation runs before Apply, so a failing rule throws before the order builder is
      // changed.
      CheckArguments(p0, p1, p2, p3, p4, p5, p6, context);
      var result = Apply(p0, p1, p2, p3, p4, p5, p6, context);
      // Storing the entity and the result under index i lets later actions and the caller refer to
      // what this action created.
      createdEntities[i] = result.Entity;
      actionNumbersToCreatedApiEntities[i] = result;
      // Registers the order as changed in the session's cached entities.
      context.CachedEntities.AddChangedOrder(p4);
    }

    /// <summary>
    /// A new order stub is checked against the session number and action index; an existing one
    /// must be an IBaseOrderEntity. The guest is checked only when it is a new stub.
    /// </summary>
    void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
    {
      if (Order is INewEntityStub)
        EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
      else
        EditSessionWriter.CheckExistingEntityStub<ServerData.Orders.IBaseOrderEntity>(Order);
      if (Guest is INewEntityStub)
        EditSessionWriter.CheckNewEntityStub((NewEntityStub)Guest, sessionNumber, actionIndex);
    }
    #endregion
    /// <summary>
    /// Prints Order and Guest by Id when they are IEntity, otherwise through ToString, and prints
    /// "null" for missing references.
    /// </summary>
    public override string ToString()
    {
      return String.Format("{0}: Amount=\"{1}\", Course=\"{2}\", PredefinedPrice=\"{3}\", Product=\"{4}\", Order=\"{5}\", Guest=\"{6}\", Size=\"{7}\"",
        GetType().Name,
        Amount,
        Course,
        PredefinedPrice,
        Product != null ? Product.Id.ToString() : Product != null ? Product.ToString() : "null",
        ((object)Order) as IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity != null ? Order.Id.ToString() : Order != null ? Order.ToString() : "null",
        ((object)Guest) as IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity != null ? Guest.Id.ToString() : Guest != null ? Guest.ToString() : "null",
        Size != null ? Size.Id.ToString() : Size != null ? Size.ToString() : "null" 
      );
    }
  }
}
