/*
 * Adds a product item with a caller-chosen id to an order as one action of an edit session, taking
 * API-side stubs as input and turning them into cash-server entities when written.
 * PreCheckArguments and CheckEntityStubs check the raw properties and stubs. WriteChanges then
 * resolves each stub, runs CheckArguments on the resolved values and calls Apply. Apply builds the
 * item, adds it to the order and queues front events. The result is stored under the action index,
 * so later actions in the session can refer to what this one created.
 */
extern alias IxteMexApiV7;
namespace IxteMex.Api.V7.Editors.Actions
{
  [System.Diagnostics.CodeAnalysis.SuppressMessage ("ReSharper", "PartialTypeWithSinglePart", Justification = "Generator code.")]
  [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "InconsistentNaming", Justification="Generator code.")]
  [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantDefaultMemberInitializer", Justification="Generator code.")]
  [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "ReplaceWithSingleCallToFirstOrDefault", Justification="Generator code.")]
  [System.Serializable]
  internal sealed class AddOrderProductItemWithPredefinedId : IxteMex.Api.V7.Editors.IEditActionBase
  {
    /// <summary>
    /// Builds the item from the given id, product, the order's restaurant section and its price
    /// category, then fills in waiter, guest, amount, course, size and predefined price before
    /// adding it. The order's full sum is read before and after AddItem, and the item-added event
    /// carries the difference: a sum of 100 before and 130 after reports 30.
    /// </summary>
    internal static IxteMex.Api.V7.Editors.ActionResult<Brarovo.CashServer.Services.EntityBuilders.Orders.IProductOrderItemBuilder> Apply(System.Guid id, decimal amount, IxteMexApiV7::IxteMex.Api.Data.Orders.OrderItemCourse course, System.Nullable<decimal> predefinedPrice, Brarovo.CashServer.Services.Data.IProduct product, Brarovo.CashServer.Services.EntityBuilders.Orders.IBaseOrderBuilder order, Brarovo.CashServer.Services.Data.IBaseOrderGuest guest, Brarovo.CashServer.Services.Data.IProductSize size, IxteMex.Api.V7.Editors.SessionContext context)
    {
      var orderItemBuilder = Brarovo.CashServer.Services.ServiceFactory.Instance.Orders.GetNewProductOrderItem(id, product, order.RestaurantSection, Brarovo.CashServer.Services.Extensions.BaseOrderExtensions.GetPriceCategory(order), null, default(bool), null);
      orderItemBuilder.Waiter = context.User;
      orderItemBuilder.GuestId = guest.Id;
      orderItemBuilder.Amount = amount;
      // Default is replaced by the product's default course for this order. Any other value is
      // stored as its integer value.
      orderItemBuilder.Course = course == IxteMexApiV7::IxteMex.Api.Data.Orders.OrderItemCourse.Default ? Brarovo.CashServer.Services.ServiceFactory.Instance.Products.GetDefaultCourseFor(product, order) : (int)course;
      orderItemBuilder.ProductSize = size;
      orderItemBuilder.PredefinedPrice = predefinedPrice;
      // This must be read before AddItem runs, or the reported difference would be zero.
      var actualFullSum = Brarovo.CashServer.Services.ServiceFactory.Instance.Orders.GetFullSum(order);
      Brarovo.CashServer.Services.ServiceFactory.Instance.Orders.AddItem(order, orderItemBuilder);
      var actualFullSum_ = Brarovo.CashServer.Services.ServiceFactory.Instance.Orders.GetFullSum(order);
      context.UserEvents.Add(Brarovo.CashServer.Services.ServiceFactory.Instance.FrontEvents.CreateNewItemAddedToOrder(order, Brarovo.Framework.Common.Either<Brarovo.CashServer.Services.Data.Orders.IRootOrderItem, Brarovo.CashServer.Services.Data.Orders.IDishOrderEntry>.CreateLeft(orderItemBuilder), amount, actualFullSum_ - actualFullSum));
      // Tests the course after Default has been resolved. A default that resolves to NoCours also
      // produces no course-changed event.
      if (orderItemBuilder.Course != (int)IxteMexApiV7::IxteMex.Api.Data.Orders.OrderItemCourse.NoCours)
      {
        context.UserEvents.Add(Brarovo.CashServer.Services.ServiceFactory.Instance.FrontEvents.CreateChangedItemCourse(order, Brarovo.Framework.Common.Either<Brarovo.CashServer.Services.Data.Orders.IRootOrderItem, Brarovo.CashServer.Services.Data.Orders.IDishOrderEntry>.CreateLeft(orderItemBuilder), orderItemBuilder.Course, context.User));
      }
      // The result wraps the new item together with its order, and WriteChanges stores it by
      // action index.
      return ActionResult.FromOrderElement(order, orderItemBuilder, p => p.CreateFrom, context);
    }

    /// <summary>
    /// These are the action's inputs, set before the session is written. Order and Guest may be
    /// existing-entity stubs or new-entity stubs, and Size may be left null.
    /// </summary>
    public System.Guid Id { get; set; }
    public decimal Amount { get; set; }
    public IxteMexApiV7::IxteMex.Api.Data.Orders.OrderItemCourse Course { get; set; }
    public System.Nullable<decimal> PredefinedPrice { get; set; }
    public IxteMexApiV7::IxteMex.Api.Data.Assortment.IProduct Product { get; set; }
    public IxteMexApiV7::IxteMex.Api.Editors.Stubs.IOrderStub Order { get; set; }
    public IxteMexApiV7::IxteMex.Api.Editors.Stubs.IOrderGuestItemStub Guest { get; set; }
    public IxteMexApiV7::IxteMex.Api.Data.Assortment.IProductSize Size { get; set; }

    string IxteMex.Api.V7.Editors.IEditActionBase.Description
    {
      // The description is just the class name, for example "AddOrderProductItemWithPredefinedId".
      get { return GetType().Name; }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "PossibleMultipleEnumeration", Justification="Generator code.")]
    System.Collections.Generic.IEnumerable<System.Guid> IxteMex.Api.V7.Editors.IEditActionBase.GetLockableEntitiesIds()
    {
      // Only an order stub that implements IEntity contributes an id to lock. Otherwise the
      // sequence is empty.
      if(this.Order is IxteMexApiV7::IxteMex.Api.Data.Common.IEntity brarovo_entity)
      {
        yield return brarovo_entity.Id;
      }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "PossibleMultipleEnumeration", Justification="Generator code.")]
    System.Collections.Generic.IEnumerable<Brarovo.Data.Permission> IxteMex.Api.V7.Editors.IEditActionBase.GetRequiredPermissions()
    {
      // The action declares no permissions of its own.
      return System.Linq.Enumerable.Empty<Brarovo.Data.Permission>();
    }

    void IxteMex.Api.V7.Editors.IEditActionBase.PreCheckArguments(IxteMex.Api.V7.Editors.SessionContext context)
    {
      // Product, Order and Guest must be set. Size is not checked here, and WriteChanges passes a
      // null Size through as null.
      if (Product == null)
      {
        throw new System.ArgumentNullException("AddOrderProductItem.Product");
      }
      if (Order == null)
      {
        throw new System.ArgumentNullException("AddOrderProductItem.Order");
      }
      if (Guest == null)
      {
        throw new System.ArgumentNullException("AddOrderProductItem.Guest");
      }
      PreCheckArguments(Id, Amount, Course, PredefinedPrice, Product, Order, Guest, Size);
    }

    private void PreCheckArguments([IxteMex.Api.Extensions.AutoGenerated]System.Guid id, [IxteMex.Api.Extensions.AutoGenerated]decimal amount, [IxteMex.Api.Extensions.AutoGenerated]IxteMexApiV7::IxteMex.Api.Data.Orders.OrderItemCourse course, [IxteMex.Api.Extensions.AutoGenerated]System.Nullable<decimal> predefinedPrice, [IxteMex.Api.Extensions.AutoGenerated]IxteMexApiV7::IxteMex.Api.Data.Assortment.IProduct product, [IxteMex.Api.Extensions.AutoGenerated]IxteMexApiV7::IxteMex.Api.Editors.Stubs.IOrderStub order, [IxteMex.Api.Extensions.AutoGenerated]IxteMexApiV7::IxteMex.Api.Editors.Stubs.IOrderGuestItemStub guest, [IxteMex.Api.Extensions.AutoGenerated]IxteMexApiV7::IxteMex.Api.Data.Assortment.IProductSize size)
    {
      // The id becomes the new item's id, so the empty Guid is rejected before anything is
      // written.
      if (id == System.Guid.Empty)
      {
        throw new System.ArgumentOutOfRangeException("id", id, "Id of order product item cannot be Guid.Empty.");
      }

      // The checks on amount, course, predefined price and product are shared with
      // AddOrderProductItem.
      IxteMex.Api.V7.Editors.Actions.AddOrderProductItem.PreCheckArguments(amount, course, predefinedPrice, product);
    }

    private void CheckArguments([IxteMex.Api.Extensions.AutoGenerated]System.Guid id, [IxteMex.Api.Extensions.AutoGenerated]decimal amount, [IxteMex.Api.Extensions.AutoGenerated]IxteMexApiV7::IxteMex.Api.Data.Orders.OrderItemCourse course, [IxteMex.Api.Extensions.AutoGenerated]System.Nullable<decimal> predefinedPrice, [IxteMex.Api.Extensions.AutoGenerated]Brarovo.CashServer.Services.Data.IProduct product, [IxteMex.Api.Extensions.AutoGenerated]Brarovo.CashServer.Services.EntityBuilders.Orders.IBaseOrderBuilder order, [IxteMex.Api.Extensions.AutoGenerated]Brarovo.CashServer.Services.Data.IBaseOrderGuest guest, [IxteMex.Api.Extensions.AutoGenerated]Brarovo.CashServer.Services.Data.IProductSize size, IxteMex.Api.V7.Editors.SessionContext context)
    {
      // Receives the resolved server-side product and the API Product property together. Id and
      // predefinedPrice are not passed on; they were checked in PreCheckArguments.
      IxteMex.Api.V7.Editors.Actions.AddOrderProductItem.CheckArgumentsCore(course, product, amount, order, size, guest, context, Product);
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "UnusedParameter.Local", Justification="Generator code.")]
    void IxteMex.Api.V7.Editors.IEditActionBase.WriteChanges(IxteMex.Api.V7.Editors.SessionContext context, System.Collections.Generic.IDictionary<int, object> createdEntities, System.Collections.Generic.IDictionary<int, IxteMex.Api.V7.Editors.IActionResult> actionNumbersToCreatedApiEntities, int i)
    {
      var id = Id;
      var amount = Amount;
      var course = Course;
      var predefinedPrice = PredefinedPrice;
      var product = IxteMex.Api.V7.Editors.EditSessionWriter.GetProduct(Product);
      // The order may come from an entity created by an earlier action in the same session,
      // through createdEntities, or from the context's cache.
      var order = IxteMex.Api.V7.Editors.EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
      // The conversion callback captures the already resolved order, so the order has to be
      // resolved before the guest.
      var guest = IxteMex.Api.V7.Editors.EditSessionWriter.GetOrderGuestItem(createdEntities, Guest,
        () => IxteMex.Api.V7.Editors.EditSessionWriter.ConvertOrderGuestItem(Guest, order));

      // A missing size stays null rather than being looked up.
      var size = Size == null ? null : IxteMex.Api.V7.Editors.EditSessionWriter.GetProductSize(Size);

      // Checks run on the resolved entities and must pass before Apply changes the order.
      CheckArguments(id, amount, course, predefinedPrice, product, order, guest, size, context);
      var actionResult = Apply(id, amount, course, predefinedPrice, product, order, guest, size, context);
      // Storing under index i lets later actions whose new-entity stubs point at this action find
      // the created item.
      createdEntities[i] = actionResult.Entity;
      actionNumbersToCreatedApiEntities[i] = actionResult;
      // The order is recorded as changed in the context's cache after the item has been added.
      context.CachedEntities.AddChangedOrder(order);
    }

    void IxteMex.Api.V7.Editors.IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
    {
      // A new order stub is checked against the session number and action index. Any other stub is
      // checked as an existing order entity.
      if (Order is IxteMexApiV7::IxteMex.Api.Editors.Stubs.INewEntityStub)
      {
        IxteMex.Api.V7.Editors.EditSessionWriter.CheckNewEntityStub((IxteMexApiV7::IxteMex.Api.Editors.Stubs.NewEntityStub)Order, sessionNumber, actionIndex);
      }
      else
      {
        IxteMex.Api.V7.Editors.EditSessionWriter.CheckExistingEntityStub<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(Order);
      }

      // Only a new-entity guest stub is checked here.
      if (Guest is IxteMexApiV7::IxteMex.Api.Editors.Stubs.INewEntityStub)
      {
        IxteMex.Api.V7.Editors.EditSessionWriter.CheckNewEntityStub((IxteMexApiV7::IxteMex.Api.Editors.Stubs.NewEntityStub)Guest, sessionNumber, actionIndex);
      }
    }

    public override string ToString()
    {
      const string format = "{0}: Id=\"{1}\", Amount=\"{2}\", Course=\"{3}\", PredefinedPrice=\"{4}\", Product=\"{5}\", Order=\"{6}\", Guest=\"{7}\", Size=\"{8}\"";
      // Each reference prints its Id where one is available, otherwise its own ToString, otherwise
      // "null". For example, an Order that isn't an IEntity prints through its ToString.
      return string.Format(format, GetType().Name, Id, Amount, Course, PredefinedPrice, Product?.Id.ToString() ?? (Product?.ToString() ?? "null"), (Order as IxteMexApiV7::IxteMex.Api.Data.Common.IEntity)?.Id.ToString() ?? (Order?.ToString() ?? "null"), (Guest as IxteMexApiV7::IxteMex.Api.Data.Common.IEntity)?.Id.ToString() ?? (Guest?.ToString() ?? "null"), Size?.Id.ToString() ?? (Size?.ToString() ?? "null")
        );
    }
  }
}
