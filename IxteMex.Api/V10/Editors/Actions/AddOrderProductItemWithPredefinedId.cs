/*
 * An edit-session action that adds a product or modifier item, with an id chosen by the caller, to
 * an order. The public properties carry the API-side arguments, and PreCheckArguments validates
 * them before anything is written. WriteChanges resolves them into service-layer objects, which
 * may be entities created by earlier actions of the same session, then runs CheckArguments and
 * Apply. It stores the result under the action's index. Apply creates the item, adds it to the
 * order and queues front events that report the change in the order's full sum.
 */
#pragma warning disable 1591
namespace IxteMex.Api.V10.Editors.Actions
{
    using System;
    using System.Collections.Generic;

    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Extensions;

    /// <summary>
    /// Добавить блюдо или модификатор в заказ с заранее определённым Id
    /// </summary>
    [Serializable]
    internal sealed class AddOrderProductItemWithPredefinedId: IEditActionBase
    {
        public Guid Id
        {
            get; set;
        }
        public decimal Amount
        {
            get; set;
        }
        public Api.Data.Orders.OrderItemCourse Course
        {
            get; set;
        }
        public decimal? PredefinedPrice
        {
            get; set;
        }
        public Api.Data.Assortment.IProduct Product
        {
            get; set;
        }
        public Api.Editors.Stubs.IOrderStub Order
        {
            get; set;
        }
        public Api.Editors.Stubs.IOrderGuestItemStub Guest
        {
            get; set;
        }
        public Api.Data.Assortment.IProductSize Size
        {
            get; set;
        }

        /// <summary>
        /// Builds the item, fills its fields from the arguments and the session user, adds it to
        /// the order, and returns an ActionResult for the order element.
        /// </summary>
        internal static ActionResult<Brarovo.CashServer.Services.EntityBuilders.Orders.IProductOrderItemBuilder> Apply(Guid id, decimal amount, Api.Data.Orders.OrderItemCourse course, decimal? predefinedPrice, Brarovo.CashServer.Services.Data.IProduct product, Brarovo.CashServer.Services.EntityBuilders.Orders.IBaseOrderBuilder order, Brarovo.CashServer.Services.Data.IBaseOrderGuest guest, Brarovo.CashServer.Services.Data.IProductSize size, SessionContext context)
        {
            var orderItem = ServiceFactory.Instance.Orders.GetNewProductOrderItem(id, product, order.RestaurantSection, order.GetPriceCategory(), null, false, null);

            orderItem.Waiter = context.User;
            orderItem.GuestId = guest.Id;
            orderItem.Amount = amount;
            // A course whose integer value is -1 lets the product service pick the default course
            // for this product and order. Any other value is stored as its integer.
            orderItem.Course = (int) course == -1 ? ServiceFactory.Instance.Products.GetDefaultCourseFor(product, order) : (int) course;
            orderItem.ProductSize = size;
            orderItem.PredefinedPrice = predefinedPrice;

            // The full sum is read before and after AddItem, so the event carries only the
            // difference. For example, 500 before and 650 after gives 150. Reading it only after
            // the add would lose the baseline.
            var initialFullSum = ServiceFactory.Instance.Orders.GetFullSum(order);
            ServiceFactory.Instance.Orders.AddItem(order, orderItem);
            var finalFullSum = ServiceFactory.Instance.Orders.GetFullSum(order);

            context.UserEvents.Add(ServiceFactory.Instance.FrontEvents.CreateNewItemAddedToOrder(order, Brarovo.Framework.Common.Either<Brarovo.CashServer.Services.Data.Orders.IRootOrderItem, Brarovo.CashServer.Services.Data.Orders.IDishOrderEntry>.CreateLeft(orderItem), amount, finalFullSum - initialFullSum));
            // Queued whenever the resulting course is not 1, including when a default course other
            // than 1 was chosen above.
            if (orderItem.Course != 1)
            {
                // Fire event that item course is changed
                context.UserEvents.Add(ServiceFactory.Instance.FrontEvents.CreateChangedItemCourse(order, Brarovo.Framework.Common.Either<Brarovo.CashServer.Services.Data.Orders.IRootOrderItem, Brarovo.CashServer.Services.Data.Orders.IDishOrderEntry>.CreateLeft(orderItem), orderItem.Course, context.User, null));
            }

            return ActionResult.FromOrderElement(order, orderItem, p=>p.CreateFrom, context, true);
        }

        #region IEditActionBase

        string IEditActionBase.Description => GetType().Name;

        /// <summary>
        /// Yields the order's id as the one entity to lock when Order is an IEntity; otherwise it
        /// yields nothing.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            if (Order is Api.Data.Common.IEntity entity)
            {
                yield return entity.Id;
            }
        }

        IEnumerable<Brarovo.Data.Permission> IEditActionBase.GetRequiredPermissions()
        {
            // This action requires no permissions.
            return Array.Empty<Brarovo.Data.Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            _ = Course;
            // Product, Order and Guest must be present, but Size may be null, and WriteChanges
            // passes a null size through as null.
            if (Product == null) throw new ArgumentNullException("AddOrderProductItem.Product");
            if (Order == null) throw new ArgumentNullException("AddOrderProductItem.Order");
            if (Guest == null) throw new ArgumentNullException("AddOrderProductItem.Guest");

            PreCheckArguments(Id, Amount, Course, PredefinedPrice, Product, Order, Guest, Size);
        }

        void PreCheckArguments([Api.Extensions.AutoGenerated] Guid id, [Api.Extensions.AutoGenerated] decimal amount, [Api.Extensions.AutoGenerated] Api.Data.Orders.OrderItemCourse course, [Api.Extensions.AutoGenerated] decimal? predefinedPrice, [Api.Extensions.AutoGenerated] Api.Data.Assortment.IProduct product, [Api.Extensions.AutoGenerated] Api.Editors.Stubs.IOrderStub order, [Api.Extensions.AutoGenerated] Api.Editors.Stubs.IOrderGuestItemStub guest, [Api.Extensions.AutoGenerated] Api.Data.Assortment.IProductSize size)
        {
            // The predefined id becomes the new item's id, so Guid.Empty is rejected here. The
            // remaining checks are shared with AddOrderProductItem.
            if (id == Guid.Empty)
            {
                throw new ArgumentOutOfRangeException(nameof(id), id, "Id of order product item cannot be Guid.Empty.");
            }
            AddOrderProductItem.PreCheckArguments(amount, course, predefinedPrice, product);
        }

        void CheckArguments([Api.Extensions.AutoGenerated] Guid id, [Api.Extensions.AutoGenerated] decimal amount, [Api.Extensions.AutoGenerated] Api.Data.Orders.OrderItemCourse course, [Api.Extensions.AutoGenerated] decimal? predefinedPrice, [Api.Extensions.AutoGenerated] Brarovo.CashServer.Services.Data.IProduct product, [Api.Extensions.AutoGenerated] Brarovo.CashServer.Services.EntityBuilders.Orders.IBaseOrderBuilder order, [Api.Extensions.AutoGenerated] Brarovo.CashServer.Services.Data.IBaseOrderGuest guest, [Api.Extensions.AutoGenerated] Brarovo.CashServer.Services.Data.IProductSize size, SessionContext context)
        {
            // The id is recorded in the session before the shared checks run, so it stays recorded
            // even if those checks throw.
            context.UsedPredefinedId.Add(id);
            // Receives both the service-layer product and the API-side Product property.
            AddOrderProductItem.CheckArgumentsCore(course, product, amount, order, size, guest, context, Product);
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            // Get parameters values
            var id = Id;
            var amount = Amount;
            var course = Course;
            var predefinedPrice = PredefinedPrice;
            // The product and optional size are resolved from their API objects. The order comes
            // from entities created earlier in this session or from the session cache.
            var product = EditSessionWriter.GetProduct(Product);
            var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            // The order must be resolved first, because a guest not found among created entities
            // is converted against that order.
            var guest = EditSessionWriter.GetOrderGuestItem(createdEntities, Guest, () => EditSessionWriter.ConvertOrderGuestItem(Guest, order));
            var size = Size == null ? null : EditSessionWriter.GetProductSize(Size);

            // Validation runs against the resolved objects before Apply changes the order.
            CheckArguments(id, amount, course, predefinedPrice, product, order, guest, size, context);
            var result = Apply(id, amount, course, predefinedPrice, product, order, guest, size, context);

            // Keyed by the action index i, so later actions in the same session that reference
            // this action can find the new item and its API result.
            createdEntities[i] = result.Entity;
            actionNumbersToCreatedApiEntities[i] = result;
            // Marks the order as changed in the session cache after the item has been added.
            context.CachedEntities.AddChangedOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // An order stub for a new entity is checked against the session number and action
            // index; any other order is checked as an existing IBaseOrderEntity.
            if (Order is Api.Editors.Stubs.INewEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub((Api.Editors.Stubs.NewEntityStub)Order, sessionNumber, actionIndex);
            }
            else
            {
                EditSessionWriter.CheckExistingEntityStub<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(Order);
            }

            // The guest is checked only when it is a new-entity stub.
            if (Guest is Api.Editors.Stubs.INewEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub((Api.Editors.Stubs.NewEntityStub)Guest, sessionNumber, actionIndex);
            }
        }

        /// <summary>
        /// Prints each reference argument as its entity id when it is an IEntity, otherwise as its
        /// own ToString(), and as "null" when it is absent.
        /// </summary>
        public override string ToString()
        {
            return
    $"{GetType().Name}: Id=\"{Id}\", Amount=\"{Amount}\", Course=\"{Course}\", PredefinedPrice=\"{PredefinedPrice}\", Product=\"{((Product as Api.Data.Common.IEntity)?.Id.ToString() ?? Product?.ToString() ?? "null")}\", Order=\"{((Order as Api.Data.Common.IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null")}\", Guest=\"{((Guest as Api.Data.Common.IEntity)?.Id.ToString() ?? Guest?.ToString() ?? "null")}\", Size=\"{((Size as Api.Data.Common.IEntity)?.Id.ToString() ?? Size?.ToString() ?? "null")}\"";
        }
        #endregion
    }
}
#pragma warning restore 1591
