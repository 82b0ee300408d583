/*
 * Adds a product item whose Id the caller supplies to an order, as one step of an edit session.
 * Validation runs on the API stubs first: PreCheckArguments rejects a null product, order or guest
 * and an empty Id, and CheckEntityStubs checks the order and guest stubs against the session and
 * action index. WriteChanges then resolves the stubs into service entities and runs
 * CheckArguments, which records the Id in the session's set of used predefined Ids before the
 * shared checks. Apply then builds and adds the item and raises front events. The result is stored
 * under the action's index.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;

using Brarovo.Data;
using IxteMexApiV10::IxteMex.Api.Data.Assortment;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview2.Data;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Common;
using Brarovo.Framework.Common;

namespace IxteMex.Api.V10Preview2.Editors.Actions
{
    using IxteMexApiV10::IxteMex.Api;
    #pragma warning disable 618
    [Serializable]
    internal sealed class AddOrderProductItemWithPredefinedId : IEditActionBase
    {
        /// <summary>
        /// Builds the item from the product, the order's restaurant section and the order's price
        /// category, then fills in the waiter, guest, amount, course, size and price before adding
        /// it to the order.
        /// </summary>
        internal static ActionResult<IProductOrderItemBuilder> Apply(Guid id,
                                                                     decimal amount,
                                                                     OrderItemCourse course,
                                                                     decimal? predefinedPrice,
                                                                     Brarovo.CashServer.Services.Data.IProduct product,
                                                                     IBaseOrderBuilder order,
                                                                     IBaseOrderGuest guest,
                                                                     Brarovo.CashServer.Services.Data.IProductSize size,
                                                                     SessionContext context)
        {
            var pih = ServiceFactory.Instance.Orders.GetNewProductOrderItem(id,
                                                                            product,
                                                                            order.RestaurantSection,
                                                                            order.GetPriceCategory());
            pih.Waiter = context.User;
            pih.GuestId = guest.Id;
            pih.Amount = amount;
            // A course cast to -1 is replaced by the product service's default course for this
            // product and order. Any other value is stored as its integer.
            pih.Course = (int) course == -1 ? ServiceFactory.Instance.Products.GetDefaultCourseFor(product, order) : (int) course;
            pih.ProductSize = size;
            pih.PredefinedPrice = predefinedPrice;

            // The full sum is read before and after AddItem, and the added-item event carries the
            // difference. For example, 100 before and 130 after gives an increase of 30.
            var orderSumBefore = ServiceFactory.Instance.Orders.GetFullSum(order);
            ServiceFactory.Instance.Orders.AddItem(order, pih);
            var orderSumAfter = ServiceFactory.Instance.Orders.GetFullSum(order);
            context.UserEvents.Add(ServiceFactory.Instance.FrontEvents.CreateNewItemAddedToOrder(order, Either<IRootOrderItem, IDishOrderEntry>.CreateLeft(pih), amount, orderSumAfter - orderSumBefore));
            // A separate course-change event is raised for every course other than 1, including a
            // default course picked above.
            if (pih.Course != 1)
            {
                context.UserEvents.Add(ServiceFactory.Instance.FrontEvents.CreateChangedItemCourse(order, Either<IRootOrderItem, IDishOrderEntry>.CreateLeft(pih), pih.Course, context.User));
            }
            // Wraps the order and the new item into the action result whose Entity WriteChanges
            // stores for later actions.
            return ActionResult.FromOrderElement(order, pih, p => p.CreateFrom, context, true);
        }

        #region Properties

        public Guid Id { get; set; }
        public decimal Amount { get; set; }
        public OrderItemCourse Course { get; set; }
        public decimal? PredefinedPrice { get; set; }
        public IxteMexApiV10::IxteMex.Api.Data.Assortment.IProduct Product { get; set; }
        public IOrderStub Order { get; set; }
        public IOrderGuestItemStub Guest { get; set; }
        public IxteMexApiV10::IxteMex.Api.Data.Assortment.IProductSize Size { get; set; }

        string IEditActionBase.Description
        {
            get { return GetType().Name; }
        }

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // The order is offered for locking only when it implements IEntity. Otherwise the
            // sequence is empty.
            var id = (Order as IEntity)?.Id;
            if (id != null)
            {
                yield return id.Value;
            }
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            // The action itself demands no permission.
            return Array.Empty<Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            // this field can be default value OrderItemCourse.Unknown
            // This method validates all other fields
            _ = this.Course;

            // Size is not checked because it is optional; WriteChanges passes null when it is
            // absent.
            if (this.Product == null)
            {
                throw new ArgumentNullException("AddOrderProductItem.Product");
            }
            if (this.Order == null)
            {
                throw new ArgumentNullException("AddOrderProductItem.Order");
            }
            if (this.Guest == null)
            {
                throw new ArgumentNullException("AddOrderProductItem.Guest");
            }
            // Runs only after the three null checks, so the overload below receives non-null
            // product, order and guest.
            PreCheckArguments(Id, Amount, Course, PredefinedPrice, Product, Order, Guest, Size);
        }

        void PreCheckArguments([AutoGenerated] Guid id,
                               [AutoGenerated] decimal amount,
                               [AutoGenerated] OrderItemCourse course,
                               [AutoGenerated] decimal? predefinedPrice,
                               [AutoGenerated] IxteMexApiV10::IxteMex.Api.Data.Assortment.IProduct product,
                               [AutoGenerated] IOrderStub order,
                               [AutoGenerated] IOrderGuestItemStub guest,
                               [AutoGenerated] IxteMexApiV10::IxteMex.Api.Data.Assortment.IProductSize size)
        {
            // The caller must supply a real Id, so an empty Guid is rejected before the checks
            // shared with AddOrderProductItem.
            if (id == Guid.Empty)
            {
                throw new ArgumentOutOfRangeException("id", id, "Id of order product item cannot be Guid.Empty.");
            }
            AddOrderProductItem.PreCheckArguments(amount, course, predefinedPrice, product);
        }

        void CheckArguments([AutoGenerated] Guid id,
                            [AutoGenerated] decimal amount,
                            [AutoGenerated] OrderItemCourse course,
                            [AutoGenerated] decimal? predefinedPrice,
                            [AutoGenerated] Brarovo.CashServer.Services.Data.IProduct product,
                            [AutoGenerated] IBaseOrderBuilder order,
                            [AutoGenerated] IBaseOrderGuest guest,
                            [AutoGenerated] Brarovo.CashServer.Services.Data.IProductSize size,
                            SessionContext context)
        {
            // The Id is added to the session's used set before the shared checks run, even if
            // those checks later throw.
            context.UsedPredefinedId.Add(id);
            AddOrderProductItem.CheckArgumentsCore(course, product, amount, order, size, guest, context, Product);
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            // The order is resolved before the guest because the guest's conversion callback needs
            // the resolved order.
            var id = Id;
            var amount = Amount;
            var course = Course;
            var predefinedPrice = PredefinedPrice;
            var product = EditSessionWriter.GetProduct(Product);
            var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            // The guest is taken from entities created earlier in the session when possible.
            // Otherwise the stub is converted against the order.
            var guest = EditSessionWriter.GetOrderGuestItem(createdEntities, Guest,
                            () => EditSessionWriter.ConvertOrderGuestItem(Guest, order)
                        );
            // A missing size stays null instead of being resolved.
            var size = Size == null ? null : EditSessionWriter.GetProductSize(Size);
            // Checks run against the resolved entities, and the API product is also passed on to
            // the core check.
            CheckArguments(id, amount, course, predefinedPrice, product, order, guest, size, context);
            var newEntity = Apply(id, amount, course, predefinedPrice, product, order, guest, size, context);
            // The new entity and its API result are both stored under index i, so later actions in
            // the session can refer to this item by its action number.
            createdEntities[i] = newEntity.Entity;
            actionNumbersToCreatedApiEntities[i] = newEntity;
            // Marks the order as changed in the session cache after the item has been added.
            context.CachedEntities.AddChangedOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // A new order stub is checked against the session number and action index, and any
            // other order is checked as an existing base order entity.
            if (Order is INewEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub) Order, sessionNumber, actionIndex);
            }
            else
            {
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
            }
            // The guest is checked only when it is a new stub; an existing guest gets no check
            // here.
            if (Guest is INewEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub) Guest, sessionNumber, actionIndex);
            }
        }

        public override string ToString()
        {
            // Each reference is shown by its entity Id when it implements IEntity, else by its own
            // ToString, and "null" when it is absent.
            return String.Format(
                "{0}: Id=\"{1}\", Amount=\"{2}\", Course=\"{3}\", PredefinedPrice=\"{4}\", Product=\"{5}\", Order=\"{6}\", Guest=\"{7}\", Size=\"{8}\"",
                GetType().Name,
                Id,
                Amount,
                Course,
                PredefinedPrice,
                (((object) Product as IEntity)?.Id.ToString() ?? ((object) Product)?.ToString() ?? "null"),
                (((object) Order as IEntity)?.Id.ToString() ?? ((object) Order)?.ToString() ?? "null"),
                (((object) Guest as IEntity)?.Id.ToString() ?? ((object) Guest)?.ToString() ?? "null"),
                (((object) Size as IEntity)?.Id.ToString() ?? ((object) Size)?.ToString() ?? "null")
            );
        }

        #endregion
    }
}
