/*
 * Adds a product item with a caller-chosen id to an order as one step of an edit session.
 * PreCheckArguments and CheckEntityStubs validate the raw API stubs first. WriteChanges then
 * resolves the stubs into order, guest, product and size builders through EditSessionWriter, runs
 * CheckArguments, and calls Apply. Apply builds the item, adds it to the order and queues front
 * events on the shared SessionContext. The result is stored under the action's index so later
 * actions in the same session can use it.
 */
extern alias IxteMexApiV8;
using IEntity = IxteMexApiV8::IxteMex.Api.Data.Common.IEntity;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Common;
using Brarovo.Data;
using Brarovo.Data.Menu;
using Brarovo.Data.Users;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.Organization;
using IxteMexApiV8::IxteMex.Api.Data.Payments;
using IxteMexApiV8::IxteMex.Api.Editors.Stubs;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Data.Orders.InformationSystemRestaurants;
using Brarovo.Framework.Linq2Db.Serializable;
using Brarovo.Framework.Reservation.Organization;
using Brarovo.Framework.Reservation.Reservations;
using Brarovo.Data.Misc;
using Brarovo.Data.Organization;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Editors;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Logging;
using Brarovo.Framework.SDK.Serialization;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.BusinessLogic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;

namespace IxteMex.Api.V8.Editors.Actions
{
    [Serializable]
    internal sealed class AddOrderProductItemWithPredefinedId : IEditActionBase
    {
         /// <summary>
         /// Reads the order's full sum before and after AddItem, so the item-added event carries
         /// the change in total. For example, a sum of 100 before and 130 after gives a change of
         /// 30.
         /// </summary>
         internal static ActionResult<IProductOrderItemBuilder> Apply(Guid id, decimal amount, OrderItemCourse course,
            decimal? predefinedPrice, IProduct product, IBaseOrderBuilder order, IBaseOrderGuest guest, IProductSize size, SessionContext context)
        {
            var orderItem = ServiceFactory.Instance.Orders.GetNewProductOrderItem(id, product, order.RestaurantSection, order.GetPriceCategory());
            orderItem.Waiter = context.User;
            orderItem.GuestId = guest.Id;
            orderItem.Amount = amount;
            // OrderItemCourse.Default is resolved per product and order by the products service.
            // Any other course is stored as its enum's integer value.
            orderItem.Course = course == OrderItemCourse.Default
                ? ServiceFactory.Instance.Products.GetDefaultCourseFor(product, order)
                : (int) course;
            orderItem.ProductSize = size;
            orderItem.PredefinedPrice = predefinedPrice;

            // The first sum must be taken before AddItem. Reading both sums after the add would
            // always report a change of zero.
            var previousSum = ServiceFactory.Instance.Orders.GetFullSum(order);
            ServiceFactory.Instance.Orders.AddItem(order, orderItem);
            var newSum = ServiceFactory.Instance.Orders.GetFullSum(order);

            context.UserEvents.Add(ServiceFactory.Instance.FrontEvents.CreateNewItemAddedToOrder(order,
                Either<IRootOrderItem, IDishOrderEntry>.CreateLeft(orderItem), amount, newSum - previousSum));
            // A course-change event follows only when the final course is not 1. This also covers
            // a Default course that the products service resolved to a value other than 1.
            if (orderItem.Course != 1)
            {
                context.UserEvents.Add(ServiceFactory.Instance.FrontEvents.CreateChangedItemCourse(order,
                    Either<IRootOrderItem, IDishOrderEntry>.CreateLeft(orderItem), orderItem.Course, context.User));
            }

            // The result wraps the order and the new item, and WriteChanges stores it for the
            // session.
            return ActionResult.FromOrderElement(order, orderItem, p => p.CreateFrom, context);
        }
        
        /// <summary>
        /// The caller supplies this id, and PreCheckArguments rejects Guid.Empty.
        /// </summary>
        public Guid Id { get; set; }
        public decimal Amount { get; set; }
        public OrderItemCourse Course { get; set; }
        public decimal? PredefinedPrice { get; set; }
        public IxteMexApiV8::IxteMex.Api.Data.Assortment.IProduct Product { get; set; }
        public IOrderStub Order { get; set; }
        public IOrderGuestItemStub Guest { get; set; }
        public IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductSize Size { get; set; }

        string IEditActionBase.Description { get { return GetType().Name; } }

        /// <summary>
        /// Only an order stub that implements IEntity yields an id to lock. A stub without an id,
        /// such as one for an order created earlier in the session, yields nothing.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            var order = Order as IEntity;
            if (order != null)
                yield return order.Id;
        }

        /// <summary>
        /// This action demands no permissions of its own.
        /// </summary>
        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            return Enumerable.Empty<Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            var _ = Course;

            // These null checks run before delegating, so the shared checks below always receive
            // non-null product, order and guest stubs.
            if (Product == null)
                throw new ArgumentNullException("AddOrderProductItem.Product");
            if (Order == null)
                throw new ArgumentNullException("AddOrderProductItem.Order");
            if (Guest == null)
                throw new ArgumentNullException("AddOrderProductItem.Guest");

            PreCheckArguments(Id, Amount, Course, PredefinedPrice, Product, Order, Guest, Size);
        }

        private void PreCheckArguments(
			[AutoGenerated] Guid id,
			[AutoGenerated] decimal amount,
			[AutoGenerated] OrderItemCourse course,
			[AutoGenerated] decimal? predefinedPrice,
			[AutoGenerated] IxteMexApiV8::IxteMex.Api.Data.Assortment.IProduct product,
			[AutoGenerated] IOrderStub order,
			[AutoGenerated] IOrderGuestItemStub guest,
			[AutoGenerated] IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductSize size)
		{
			// An empty id is rejected here. The amount, course, price and product checks are
			// delegated to AddOrderProductItem.
			if (id == Guid.Empty)
				throw new ArgumentOutOfRangeException("id", id, "Id of order product item cannot be Guid.Empty.");
			
			AddOrderProductItem.PreCheckArguments(amount, course, predefinedPrice, product);
		}
        
        private void CheckArguments(
			[AutoGenerated] Guid id,
			[AutoGenerated] decimal amount,
			[AutoGenerated] OrderItemCourse course,
			[AutoGenerated] decimal? predefinedPrice,
			[AutoGenerated] IProduct product,
			[AutoGenerated] IBaseOrderBuilder order,
			[AutoGenerated] IBaseOrderGuest guest,
			[AutoGenerated] IProductSize size,
			SessionContext context)
		{
			// The predefined id is recorded in the session context before the shared core checks
			// run. CheckArgumentsCore receives both the resolved product and the original Product
			// stub.
			context.UsedPredefinedId.Add(id);
			
			AddOrderProductItem.CheckArgumentsCore(course, product, amount, order, size, guest, context, Product);
		}

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int,IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var id = Id;
            var amount = Amount;
            var course = Course;
            var predefinedPrice = PredefinedPrice;
			// The order is looked up among entities created by earlier actions and the cached
			// entities. The guest factory converts the guest stub against this resolved order, so
			// the order must be resolved first.
			var product = EditSessionWriter.GetProduct(Product);
		    var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            var guest = EditSessionWriter.GetOrderGuestItem(createdEntities, Guest, () => EditSessionWriter.ConvertOrderGuestItem(Guest, order));
            // Size is optional; a null stub stays null instead of being resolved.
            var size = Size == null ? null : EditSessionWriter.GetProductSize(Size);
            
            // Checks run on the resolved entities, after every stub has been resolved and before
            // anything changes the order.
            CheckArguments(id, amount, course, predefinedPrice, product, order, guest, size, context);

            var action = Apply(id, amount, course, predefinedPrice, product, order, guest, size, context);
            // createdEntities is the same dictionary GetOrder and GetOrderGuestItem read, so a
            // later action can reach this item through index i.
            createdEntities[i] = action.Entity;
            actionNumbersToCreatedApiEntities[i] = action;
            // The order is registered in the cache's changed orders after the item has been added.
            context.CachedEntities.AddChangedOrder(order);
        }


        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // Stubs for new entities are checked against the session number and action index. An
            // existing order stub is checked as an IBaseOrderEntity. The guest is checked only
            // when it is a new-entity stub.
            if (Order is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
            else
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
            if (Guest is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Guest, sessionNumber, actionIndex);
        }

        /// <summary>
        /// For each stub, ToString prints its id when it is an entity, otherwise the stub's own
        /// ToString, and "null" when it is missing.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}: Id=\"{1}\", Amount=\"{2}\", Course=\"{3}\", PredefinedPrice=\"{4}\", Product=\"{5}\", Order=\"{6}\", Guest=\"{7}\", Size=\"{8}\"",
                GetType().Name, Id, Amount, Course, PredefinedPrice,
                Product?.Id.ToString() ?? "null",
                (Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null",
                (Guest as IEntity)?.Id.ToString() ?? Guest?.ToString() ?? "null",
                Size?.Id.ToString() ?? "null");
        }
    }
}
