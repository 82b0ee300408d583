/*
 * Adds a plain product line to an order for a given guest as one action of an edit session. The
 * session first calls PreCheckArguments, which rejects a missing product, order or guest and
 * checks amount, course and predefined price before any entity is loaded. WriteChanges then
 * resolves the API stubs into service entities, possibly ones created by earlier actions of the
 * same session. It runs CheckArgumentsCore's business rules and hands creation to
 * AddOrderProductItemWithPredefinedId with a fresh Guid. The result is stored under the action
 * index and the order is recorded as changed, while GetLockableEntitiesIds reports only the
 * order's id.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Data;
using IxteMexApiV8::IxteMex.Api.Data.Assortment;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Editors.Stubs;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;

namespace IxteMex.Api.V8.Editors.Actions
{
  [Serializable]
  internal sealed class AddOrderProductItem : IEditActionBase
  {
    /// <summary>
    /// Checks that need no loaded entities, so bad amounts, courses or prices fail before the order
    /// or product is resolved.
    /// </summary>
    internal static void PreCheckArguments(decimal amount, OrderItemCourse course, decimal? predefinedPrice, IxteMexApiV8::IxteMex.Api.Data.Assortment.IProduct product)
    {
      EditSessionWriter.CheckProductAmount( amount );
      EditSessionWriter.CheckProductCourse( course );
      EditSessionWriter.CheckPredefinedPrice( predefinedPrice );
    }

    /// <summary>
    /// Rules run in a fixed order and the first failure throws, so a product that is both deleted
    /// and lacks a cooking place type reports only the deletion. An inactive product raises
    /// CannotAddInactiveProductException carrying the API product, a guest outside the order raises
    /// ArgumentException for "guest", and most other rules raise ConstraintViolationException.
    /// </summary>
    internal static void CheckArgumentsCore(OrderItemCourse course, Brarovo.CashServer.Services.Data.IProduct product, decimal amount, IBaseOrderBuilder order, Brarovo.CashServer.Services.Data.IProductSize size, IBaseOrderGuest guest, SessionContext context, IxteMexApiV8::IxteMex.Api.Data.Assortment.IProduct apiProduct)
    {
      if( product.Deleted )
        throw new CannotAddInactiveProductException( apiProduct );

      if( product.CookingPlaceType == null )
        throw new ConstraintViolationException( "Product “{0}” ({1}) doesn't have cooking place type.", product.Name, product.Id );

      if( !product.IsVisibleForCurrentDepartment() )
        throw new ConstraintViolationException( "Cannot add product “{0}” ({1}): it's top parent group isn't allowed for current department.", product.Name, product.Id );

      if( product.Type == Brarovo.Data.ProductType.RATE )
        throw new ConstraintViolationException( "Product “{0}” ({1}) is service rate and therefore cannot be added to order directly.", product.Name, product.Id );

      // Only time-pay services are refused here; they must go through AddOrderServiceItem, while
      // other services pass this rule.
      if( product.Type == Brarovo.Data.ProductType.SERVICE && product.IsTimePayProduct )
        throw new ConstraintViolationException( "Product “{0}” ({1}) is time pay service and cannot be cooked and served. Use {2} method to add time pay services", product.Name, product.Id, "AddOrderServiceItem" );

      // The two rounding products are recognised by comparing ids with the predefined ones.
      if( ( product.Id == PredefinedGuids.PRODUCT_ROUNDING_DOWN_GUID.Id ) || ( product.Id == PredefinedGuids.PRODUCT_ROUNDING_PRICE_PER_UNIT_GUID.Id ) )
        throw new ConstraintViolationException( "Cannot add product “{0}” ({1}): it's used only internally.", product.Name, product.Id );

      if( !order.Guests.Contains( guest ) )
        throw new ArgumentException( string.Format( "Order №{0} ({1}) doesn't contain guest “{2}” ({3}).", order.Number, order.Id, guest.Name, guest.Id ), "guest" );

      // Products for purchase are refused only when the order is a delivery order builder.
      if (product.IsForPurchase && order is IDeliveryOrderBuilder)
        throw new ConstraintViolationException(
          string.Format("Delivery order №{0} ({1}) cannot contain product for purchase “{2}” ({3}).", order.Number, order.Id, product.Name, product.Id)
        );

      Brarovo.CashServer.Services.Data.IModifierSchema modifierSchema = product.ModifierSchema;
      // Any product with a modifier schema must be added with AddOrderCompoundItem instead.
      if( modifierSchema != null )
        throw new ConstraintViolationException( "Product “{0}” ({1}) is bound to the template “{2}” ({3}), so it should be added using {4} method.",
          product.Name, product.Id, modifierSchema.Name, modifierSchema.Id, "AddOrderCompoundItem" );

      // Scale and size must agree: no scale with a size fails, a scale without a size fails, a
      // size from another scale fails, and no scale with no size passes.
      Brarovo.CashServer.Services.Data.IProductScale scale = product.Scale;
      if( scale == null && size != null )
        throw new ConstraintViolationException( "Size “{0}” ({1}) is specified, but product “{2}” ({3}) hasn't scale.",
          size.Name, size.Id, product.Name, product.Id );

      if( scale != null && size == null )
        throw new ConstraintViolationException( "Product “{0}” ({1}) has scale “{2}” ({3}), therefore product size must be specified.",
          product.Name, product.Id, scale.Name, scale.Id );

      if( scale != null && size != null && size.Scale != scale )
        throw new ConstraintViolationException( "Size “{0}” ({1}) of scale “{2}” ({3}) is specified, but product “{4}” ({5}) has scale “{6}” ({7}).",
          size.Name, size.Id, size.Scale.Name, size.Scale.Id, product.Name, product.Id, scale.Name, scale.Id );

      // A size of the right scale can still be disabled for this particular product.
      if( ( size != null ) && product.DisabledSizes.Contains( size ) )
        throw new ConstraintViolationException( "Size “{0}” ({1}) is disabled for product “{2}” ({3}).",
          size.Name, size.Id, product.Name, product.Id );

      // The first table is used only to name the table in the menu error messages below.
      Brarovo.CashServer.Services.Data.ITable table = order.Tables.First;
      // Menu inclusion depends on the order's restaurant section, price category and pricing time
      // as well as product and size.
      if( !ServiceFactory.Instance.PriceList.GetIncludedInMenu( product, size, order.RestaurantSection, order.GetPriceCategory(), null, order.PricingTime ) )
      {
        if( size != null )
          throw new ConstraintViolationException( "Product “{0}” ({1}) with size “{2}” ({3}) is excluded from menu for order's table {4} ({5}).",
            product.Name, product.Id, size.Name, size.Id, table.Num, table.Id );
        throw new ConstraintViolationException( "Product “{0}” ({1}) is excluded from menu for order's table {2} ({3}).",
          product.Name, product.Id, table.Num, table.Id );
      }

      // Order-level checks follow the product checks: the order must still be new, the user needs
      // access to it, and the course must suit the order type.
      EditSessionWriter.CheckOrderStatusIsNew( order.Status );

      EditSessionWriter.CheckOrderAccessPermissions( order, context.User );

      EditSessionWriter.CheckProductCourseAndOrderTypeCompatibility( course, product.Name, order );

      // Amount is checked against the product's commodity-mark rule and then whether it allows
      // fractional amounts.
      EditSessionWriter.CheckProductWithCommodityMarkAmount( product, amount );

      EditSessionWriter.CheckProductFractionalAmount( product, amount );

      // Stop-listed items are blocked only when the cafe setup makes the stop list strict; even
      // then the user may proceed with CAN_SELL_STOP_LIST, and the permission message names the
      // size only when one is given.
      if( ServiceFactory.Instance.Config.CafeSetup.Instance.StopListIsStrict && ServiceFactory.Instance.StopList.IsInStopList( product, size, amount ) )
        EditSessionWriter.CheckPermission( context.User, Permission.CAN_SELL_STOP_LIST,
          string.Format( "Add product from stop list.{0}" +
          "Product “{1}” ({2}){3}", Environment.NewLine, product.Name, product.Id,
          size != null ? string.Format( " with size “{0}” ({1})", size.Name, size.Id ) : string.Empty ) );
    }

    /// <summary>
    /// Each call generates a new Guid, so every added item gets a distinct id; the predefined-id
    /// action does the actual creation.
    /// </summary>
    private static ActionResult<IProductOrderItemBuilder> Apply(decimal amount, OrderItemCourse course, decimal? predefinedPrice, Brarovo.CashServer.Services.Data.IProduct product, IBaseOrderBuilder order, IBaseOrderGuest guest, Brarovo.CashServer.Services.Data.IProductSize size, SessionContext context)
    {
      return AddOrderProductItemWithPredefinedId.Apply( Guid.NewGuid(), amount, course, predefinedPrice, product, order, guest, size, context );
    }

    /// <summary>
    /// Validated by CheckProductAmount up front and later against the product's commodity-mark and
    /// fractional-amount rules.
    /// </summary>
    public decimal Amount { get; set; }

    public OrderItemCourse Course { get; set; }

    /// <summary>
    /// Null when no price is given; checked by CheckPredefinedPrice.
    /// </summary>
    public decimal? PredefinedPrice { get; set; }

    public IxteMexApiV8::IxteMex.Api.Data.Assortment.IProduct Product { get; set; }

    /// <summary>
    /// May refer to an existing order or to a new-entity stub from an earlier action in the
    /// session, as CheckEntityStubs distinguishes.
    /// </summary>
    public IOrderStub Order { get; set; }

    public IOrderGuestItemStub Guest { get; set; }

    /// <summary>
    /// Null means no size; a size is required exactly when the product has a scale.
    /// </summary>
    public IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductSize Size { get; set; }

    /// <inheritdoc cref="IEditActionBase.Description"/>>
    string IEditActionBase.Description
    {
      // Yields the class name, "AddOrderProductItem".
      get { return GetType().Name; }
    }

    /// <inheritdoc cref="IEditActionBase.GetLockableEntitiesIds"/>>
    IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
    {
      // A null order yields an empty sequence rather than a null id.
      IEntity orderEntity = Order;
      if( orderEntity != null )
        yield return orderEntity.Id;
    }

    /// <inheritdoc cref="IEditActionBase.GetRequiredPermissions"/>>
    IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
    {
      // No permissions are demanded up front; access and stop-list permissions are checked later
      // in CheckArgumentsCore.
      return Enumerable.Empty<Permission>();
    }

    /// <inheritdoc cref="IEditActionBase.PreCheckArguments"/>>
    void IEditActionBase.PreCheckArguments(SessionContext context)
    {
      _ = Course;
      // Null checks come first so a missing reference fails with ArgumentNullException naming the
      // property.
      if( Product == null )
        throw new ArgumentNullException( "AddOrderProductItem.Product" );
      if( Order == null )
        throw new ArgumentNullException( "AddOrderProductItem.Order" );
      if( Guest == null )
        throw new ArgumentNullException( "AddOrderProductItem.Guest" );
      PreCheckArguments( Amount, Course, PredefinedPrice, Product, Order, Guest, Size );
    }

    private void PreCheckArguments([AutoGenerated] decimal amount, [AutoGenerated] OrderItemCourse course, [AutoGenerated] decimal? predefinedPrice, [AutoGenerated] IxteMexApiV8::IxteMex.Api.Data.Assortment.IProduct product, [AutoGenerated] IOrderStub order, [AutoGenerated] IOrderGuestItemStub guest, [AutoGenerated] IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductSize size)
    {
      // Only the first four values are forwarded to the static checks.
      PreCheckArguments( amount, course, predefinedPrice, product );
    }

    private void CheckArguments([AutoGenerated] decimal amount, [AutoGenerated] OrderItemCourse course, [AutoGenerated] decimal? predefinedPrice, [AutoGenerated] Brarovo.CashServer.Services.Data.IProduct product, [AutoGenerated] IBaseOrderBuilder order, [AutoGenerated] IBaseOrderGuest guest, [AutoGenerated] Brarovo.CashServer.Services.Data.IProductSize size, SessionContext context)
    {
      // The API Product is passed alongside the resolved product so the inactive-product exception
      // can report the API object.
      CheckArgumentsCore( course, product, amount, order, size, guest, context, Product);
    }

    /// <inheritdoc cref="IEditActionBase.WriteChanges"/>>
    void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
    {
      decimal amount = Amount;
      OrderItemCourse course = Course;
      decimal? predefinedPrice = PredefinedPrice;
      Brarovo.CashServer.Services.Data.IProduct product = EditSessionWriter.GetProduct( Product );
      // The order comes from entities created earlier in this session or from the session cache.
      IBaseOrderBuilder order = EditSessionWriter.GetOrder( createdEntities, context.CachedEntities, Order );
      // The guest is converted against the already resolved order when it is not among created
      // entities, so the order must be resolved first.
      IBaseOrderGuest guest = EditSessionWriter.GetOrderGuestItem( createdEntities, Guest, () => EditSessionWriter.ConvertOrderGuestItem( Guest, order ) );
      Brarovo.CashServer.Services.Data.IProductSize size = Size == null ? null : EditSessionWriter.GetProductSize( Size );
      // Rules run before Apply, so a failing rule throws before this action adds anything to the
      // order.
      CheckArguments( amount, course, predefinedPrice, product, order, guest, size, context );
      ActionResult<IProductOrderItemBuilder> result = Apply( amount, course, predefinedPrice, product, order, guest, size, context );

      // Storing the entity under index i lets later actions in the session find it through
      // createdEntities.
      createdEntities[i] = result.Entity;
      actionNumbersToCreatedApiEntities[i] = result;

      context.CachedEntities.AddChangedOrder( order );
    }

    /// <inheritdoc cref="IEditActionBase.CheckEntityStubs"/>>
    void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
    {
      // A new order stub is checked against the session number and action index; any other order
      // stub is checked as an existing order entity.
      if( Order is INewEntityStub )
        EditSessionWriter.CheckNewEntityStub( (NewEntityStub)Order, sessionNumber, actionIndex );
      else
        EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
      // Only a new guest stub is checked here; an existing guest stub passes without a check.
      if( Guest is INewEntityStub )
        EditSessionWriter.CheckNewEntityStub( (NewEntityStub)Guest, sessionNumber, actionIndex );
    }

    public override string ToString()
    {
      const string format = "{0}: Amount=\"{1}\", Course=\"{2}\", PredefinedPrice=\"{3}\", Product=\"{4}\", Order=\"{5}\", Guest=\"{6}\", Size=\"{7}\"";
      object[] parameters = new object[8];
      parameters[0] = GetType().Name;
      parameters[1] = Amount;
      parameters[2] = Course;
      parameters[3] = PredefinedPrice;
      // Entities print their Id, other values their ToString, and null prints "null"; for example
      // a null Size gives Size="null".
      parameters[4] = Product is IEntity ? Product.Id.ToString() : Product?.ToString() ?? "null";
      parameters[5] = Order is IEntity ? Order.Id.ToString() : Order?.ToString() ?? "null";
      parameters[6] = Guest is IEntity ? Guest.Id.ToString() : Guest?.ToString() ?? "null";
      parameters[7] = Size is IEntity ? Size.Id.ToString() : Size?.ToString() ?? "null";
      return string.Format( format, parameters );
    }
  }
}
