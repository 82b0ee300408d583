/*
 * Adds a plain product item to an order as one action of an edit session. Checking runs in two
 * phases: before any stub is resolved, the static PreCheckArguments validates amount, course and
 * predefined price; then WriteChanges resolves the product, order, guest and size into server
 * entities, CheckArgumentsCore applies the product, size, menu, order-status, permission and
 * stop-list rules, and only after that Apply creates the item. The result is stored under the
 * action index so later actions in the same session can refer to it, and the order is recorded as
 * changed in the session cache. Order and guest may be stubs for entities created earlier in the
 * session, which CheckEntityStubs validates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.TypeExtensions;
using Brarovo.Data;
using Brarovo.Framework;
using Brarovo.Framework.Data;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Editors.Stubs;
using ServerData = Brarovo.CashServer.Services.Data;

namespace IxteMex.Api.V9Preview3.Editors.Actions
{
  [Serializable]
  sealed class AddOrderProductItem : IEditActionBase
  {
    /// <summary>
    /// Context-free checks that need no resolved entities, so they can run before the session
    /// touches any order.
    /// </summary>
    internal static void PreCheckArguments(decimal amount, OrderItemCourse course, decimal? predefinedPrice, IProduct product)
    {
      EditSessionWriter.CheckProductAmount(amount);
      EditSessionWriter.CheckProductCourse(course);
      EditSessionWriter.CheckPredefinedPrice(predefinedPrice);
    }

    /// <summary>
    /// Runs after stubs are resolved; each rule throws on failure, so the first broken rule in this
    /// order decides which error the caller sees. apiProduct is used only to build the
    /// inactive-product exception.
    /// </summary>
    internal static void CheckArgumentsCore(OrderItemCourse course, ServerData.IProduct product, decimal amount, IBaseOrderBuilder order, ServerData.IProductSize size, ServerData.IBaseOrderGuest guest, SessionContext context, IProduct apiProduct)
    {
      if(product.Deleted)
        throw new CannotAddInactiveProductException(apiProduct);

      if(product.CookingPlaceType == null)
      {
        const string format = "Product “{0}” ({1}) doesn't have cooking place type.";
        throw new ConstraintViolationException(format, product.Name, product.Id);
      }

      if (!product.IsVisibleForCurrentDepartment())
      {
        const string format = "Cannot add product “{0}” ({1}): it's top parent group isn't allowed for current department.";
        throw new ConstraintViolationException(format, product.Name, product.Id);
      }

      if(product.Type == ProductType.RATE)
      {
        const string format = "Product “{0}” ({1}) is service rate and therefore cannot be added to order directly.";
        throw new ConstraintViolationException(format, product.Name, product.Id);
      }

      // Time pay services must go through AddOrderServiceItem instead, which the message names.
      if (product.Type == ProductType.SERVICE && product.IsTimePayProduct)
      {
        const string format = "Product “{0}” ({1}) is time pay service and cannot be cooked and served. Use {2} method to add time pay services";
        throw new ConstraintViolationException(format, product.Name, product.Id, nameof(AddOrderServiceItem));
      }

      // The two predefined rounding products can never be added through this action.
      if(product.Id == PredefinedGuids.PRODUCT_ROUNDING_DOWN_GUID.Id || product.Id == PredefinedGuids.PRODUCT_ROUNDING_PRICE_PER_UNIT_GUID.Id)
      {
        const string format = "Cannot add product “{0}” ({1}): it's used only internally.";
        throw new ConstraintViolationException(format, product.Name, product.Id);
      }
 
      // Unlike the other rules this throws ArgumentException, naming the guest parameter.
      if(!order.Guests.Contains(guest))
      {
        const string format = "Order №{0} ({1}) doesn't contain guest “{2}” ({3}).";
        throw new ArgumentException(string.Format(format, order.Number, order.Id, guest.Name, guest.Id), nameof(guest));
      }

      if(product.IsForPurchase && order is IDeliveryOrderBuilder)
      {
        const string format = "Delivery order №{0} ({1}) cannot contain product for purchase “{2}” ({3}).";
        throw new ConstraintViolationException(string.Format(format, order.Number, order.Id, product.Name, product.Id));
      }
      // A product bound to a modifier schema must be added as a compound item instead.
      var productModifierSchema = product.ModifierSchema;
      if(productModifierSchema != null)
      {
        const string format = "Product “{0}” ({1}) is bound to the template “{2}” ({3}), so it should be added using {4} method.";
        throw new ConstraintViolationException(format, product.Name, product.Id, productModifierSchema.Name, productModifierSchema.Id, nameof(AddOrderCompoundItem));
      }

      // A size is required exactly when the product has a scale, and its scale must match: a
      // scaled product with a null size fails at the next check, an unscaled product with a size
      // fails here.
      var productScale = product.Scale;
      if(productScale == null && size != null)
      {
        const string format = "Size “{0}” ({1}) is specified, but product “{2}” ({3}) hasn't scale.";
        throw new ConstraintViolationException(format, size.Name, size.Id, product.Name, product.Id);
      }

      if(productScale != null && size == null)
      {
        const string format = "Product “{0}” ({1}) has scale “{2}” ({3}), therefore product size must be specified.";
        throw new ConstraintViolationException(format, product.Name, product.Id, productScale.Name, productScale.Id);
      }

      if(productScale != null && size != null && size.Scale != productScale)
      {
        const string format = "Size “{0}” ({1}) of scale “{2}” ({3}) is specified, but product “{4}” ({5}) has scale “{6}” ({7}).";
        throw new ConstraintViolationException(format, size.Name, size.Id, size.Scale.Name, size.Scale.Id, product.Name, product.Id, productScale.Name, productScale.Id);
      }

      if(size != null && product.DisabledSizes.Contains(size))
      {
        const string format = "Size “{0}” ({1}) is disabled for product “{2}” ({3}).";
        throw new ConstraintViolationException(format, size.Name, size.Id, product.Name, product.Id);
      }

      // The first table is used only to identify the order in the menu-exclusion messages below.
      var table = order.Tables.First;

      // Menu inclusion is looked up for this product and size in the order's section, price
      // category and pricing time; the Guid? argument is passed as null.
      if(!ServiceFactory.Instance.PriceList.GetIncludedInMenu(product, size, order.RestaurantSection, order.GetPriceCategory(), default(Guid?), order.PricingTime))
      {
        if(size != null)
        {
          const string format = "Product “{0}” ({1}) with size “{2}” ({3}) is excluded from menu for order's table {4} ({5}).";
          throw new ConstraintViolationException(format, product.Name, product.Id, size.Name, size.Id, table.Num, table.Id);
        }

        const string formatt = "Product “{0}” ({1}) is excluded from menu for order's table {2} ({3}).";
        throw new ConstraintViolationException(formatt, product.Name, product.Id, table.Num, table.Id);
      }

      EditSessionWriter.CheckOrderStatusIsNew(order.Status);
      EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
      EditSessionWriter.CheckProductCourseAndOrderTypeCompatibility(course, product.Name, order);
      EditSessionWriter.CheckProductWithCommodityMarkAmount(product, amount);
      EditSessionWriter.CheckProductFractionalAmount(product, amount);

      // Under a strict stop list an item in the stop list is not rejected outright: the user must
      // hold CAN_EDIT_MENU, and the message lists the product and, when given, its size.
      if (ServiceFactory.Instance.Config.CafeSetup.Instance.StopListIsStrict)
      {
        var isInStopList = ServiceFactory.Instance.StopList.IsInStopList(product, size, amount);
        if (isInStopList)
        {
          EditSessionWriter.CheckPermission(context.User, Permission.CAN_EDIT_MENU,
            "Add product from stop list." +
            Environment.NewLine +
            $"Product “{product.Name}” ({product.Id})" +
            $"{(size != null ? $" with size “{size.Name}” ({size.Id})" : String.Empty)}");
        }
      }
    }

    /// <summary>
    /// Delegates to the variant with a predefined id, giving it a new Guid so each call creates an
    /// item with a distinct id.
    /// </summary>
    static ActionResult<IProductOrderItemBuilder> Apply(decimal amount, OrderItemCourse course, decimal? predefinedPrice, ServerData.IProduct product, IBaseOrderBuilder order, ServerData.IBaseOrderGuest guest, ServerData.IProductSize size, SessionContext context)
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

    /// <summary>
    /// Only an order that is an IEntity yields an id to lock; any other stub yields nothing.
    /// </summary>
    IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
    {
      if(Order is IEntity entity)
        yield return entity.Id;
    }

    /// <summary>
    /// No permissions are required up front; the permission checks happen in CheckArgumentsCore
    /// once the order and user are known.
    /// </summary>
    IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
    {
      return Enumerable.Empty<Permission>();
    }
    
    /// <summary>
    /// Product, Order and Guest are mandatory; Size may be null, meaning the item has no size.
    /// </summary>
    void IEditActionBase.PreCheckArguments(SessionContext context)
    {
      #pragma warning disable 168
      var course = Course;
      #pragma warning restore 168
      
      if(Product == null)
        throw new ArgumentNullException(nameof(AddOrderProductItem) + "." + nameof(Product));
      if(Order == null)
        throw new ArgumentNullException(nameof(AddOrderProductItem) + "." + nameof(Order));
      if(Guest == null)
        throw new ArgumentNullException(nameof(AddOrderProductItem) + "." + nameof(Guest));

      PreCheckArguments(Amount, Course, PredefinedPrice, Product, Order, Guest, Size);
    }
    
    /// <summary>
    /// Takes every property but forwards only the four that the static context-free check uses.
    /// </summary>
    void PreCheckArguments([AutoGenerated] decimal amount, [AutoGenerated] OrderItemCourse course, [AutoGenerated] decimal? predefinedPrice, [AutoGenerated] IProduct product, [AutoGenerated] IOrderStub order, [AutoGenerated] IOrderGuestItemStub guest, [AutoGenerated] IProductSize size)
    {
      PreCheckArguments(amount, course, predefinedPrice, product);
    }

    /// <summary>
    /// Passes this.Product so the inactive-product exception reports the API-side product.
    /// </summary>
    void CheckArguments([AutoGenerated] decimal amount, [AutoGenerated] OrderItemCourse course, [AutoGenerated] decimal? predefinedPrice, [AutoGenerated] ServerData.IProduct product, [AutoGenerated] IBaseOrderBuilder order, [AutoGenerated] ServerData.IBaseOrderGuest guest, [AutoGenerated] ServerData.IProductSize size, SessionContext context)
    {     
      CheckArgumentsCore(course, product, amount, order, size, guest, context, this.Product);
    }

    /// <summary>
    /// Steps must run in this order: resolve, check, apply, record; nothing is written if a check
    /// throws.
    /// </summary>
    void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
    {
      var amount = Amount;
      var course = Course;
      var predefinedPrice = PredefinedPrice;
      var product = Product.GetProduct();
      // The order is resolved before the guest because the guest conversion fallback needs it.
      var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
      // The lambda is handed to GetOrderGuestItem as the way to convert the guest stub against the
      // resolved order.
      var guest = EditSessionWriter.GetOrderGuestItem(createdEntities, Guest, () => Guest.ConvertOrderGuestItem(order));
      var size = Size == null ? null : Size.GetProductSize();

      CheckArguments(amount, course, predefinedPrice, product, order, guest, size, context);

      var productItemActionResult = Apply(amount, course, predefinedPrice, product, order, guest, size, context);

      // Storing under index i lets later actions in the session resolve a new-entity stub that
      // points at this action.
      createdEntities[i] = productItemActionResult.Entity;
      actionNumbersToCreatedApiEntities[i] = productItemActionResult;

      // Marks the order as changed in the session's entity cache.
      context.CachedEntities.AddChangedOrder(order);
    }
    
    /// <summary>
    /// The order must be either a new-entity stub valid for this session and action index or an
    /// existing entity of base order type; the guest is checked only when it is a new-entity stub.
    /// </summary>
    void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
    {
      if(Order is INewEntityStub)
        EditSessionWriter.CheckNewEntityStub((NewEntityStub) Order, sessionNumber, actionIndex);
      else
        EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>((IEntity) Order);
      if (Guest is INewEntityStub)
        EditSessionWriter.CheckNewEntityStub((NewEntityStub)Guest, sessionNumber, actionIndex);
    }
  }
}
