extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Editors;
using System;
using System.Collections.Generic;
using IxteMexApiV4::IxteMex.Api.V4.Data.Assortment;
using IxteMex.Api.V4.Data.Brd;
using IxteMexApiV4::IxteMex.Api.V4.Data.Brd;
using IxteMexApiV4::IxteMex.Api.V4.Data.DataTransferObjects;
using IxteMex.Api.V4.Data.Orders;
using IxteMexApiV4::IxteMex.Api.V4.Data.Orders;
using IxteMex.Api.V4.Data.Organization;
using IxteMexApiV4::IxteMex.Api.V4.Data.Organization;
using IxteMex.Api.V4.Data.Organization.Sections;
using IxteMexApiV4::IxteMex.Api.V4.Data.Organization.Sections;
using IxteMex.Api.V4.Data.Payments;
using IxteMexApiV4::IxteMex.Api.V4.Data.Payments;
using IxteMex.Api.V4.Data.Security;
using IxteMexApiV4::IxteMex.Api.V4.Data.Security;
using IxteMex.Api.V4.Editors.Actions;
using IxteMexApiV4::IxteMex.Api.V4.Editors.Stubs;
using Guid = System.Guid;

namespace IxteMex.Api.V4.Editors
{
	/// <summary>
	/// Realization of <see cref="IEditSession"/>.
	/// </summary>
	[Serializable]
	public sealed class EditSession : IEditSession
	{
        /// <summary>
        /// Queued actions, in the order the methods were called. The list is only ever appended to,
        /// never reordered or trimmed. That is why an index handed out in a stub keeps pointing at
        /// the same action for the life of the session.
        /// </summary>
        private readonly List<IEditActionBase> editActions = new List<IEditActionBase>();

		/// <summary>
		/// Every stub this session hands out carries this number next to its action index. The pair
		/// (session number, index) is what ties a stub back to an action in this list and not to a
		/// list in some other session.
		/// </summary>
		private readonly int number;
		/// <summary>
		/// Set once by Dispose and never cleared. Every public editing method and the Actions
		/// getter check it first, so nothing can be queued or read after disposal.
		/// </summary>
		private bool disposed;

	    /// <summary>
	    /// Only the number is stored at construction. The action list always starts empty, so a
	    /// stub index of 0 refers to the first action queued in this session.
	    /// </summary>
	    public EditSession(int number)
		{
			this.number = number;
		}

		/// <summary>
		/// Dispose <see cref="EditSession"/>.
		/// </summary>
		public void Dispose()
		{
			// Disposal only raises the flag. The queued actions stay in the list but can no longer
			// be read through Actions. Calling Dispose a second time has the same effect as the
			// first.
			disposed = true;
		}

	    /// <summary>
		/// Gets the edit session number. (Internal use only)
		/// </summary>
		public int Number
		{
			// Stays valid after Dispose, unlike Actions. Code that only needs the session identity
			// can still read it.
			get { return number; }
		}

        /// <summary>
        /// Gets the collection of the edit session actions. (Internal use only)
        /// </summary>
        internal IReadOnlyList<IEditActionBase> Actions
        {
            // Gives out the live list typed as read-only. Callers see actions added later, but
            // they cannot add, remove or reorder entries, so the stub indices stay valid.
            get
            {
                // Throws instead of returning the list, so actions are not read after the session
                // has been closed.
                if (disposed)
                    throw new ObjectDisposedException("Edit session");

                // The order of this list is the order the caller made the requests. An action that
                // refers to a stub from an earlier call always sits after the action that stub
                // refers to.
                return editActions;
            }
        }

		/// <summary>
		/// Creates a new order with tables in the stub.
		/// </summary>
		/// <param name="tables">List of tables.</param>
		/// <returns>Stub of the new order.</returns>
		public INewOrderStub CreateOrder(List<ITable> tables)
		{
            // Every editing method below begins with this same check. It must come before the Add
            // so that a disposed session never grows.
            if (disposed)
				throw new ObjectDisposedException("Edit session");

		    // The tables list is stored as given. An empty or null list is not rejected here.
		    var createOrderAction = new CreateOrder
		                                {
		                                    Tables = tables
		                                };

		    // The Add must happen before Count is read below. The stub index is computed from the
		    // list length after this append.
		    editActions.Add(createOrderAction);

		    // Index of the action just appended. Example: with 3 actions already queued, Count
		    // becomes 4 after the Add, and the stub gets index 3. Later calls can pass this stub
		    // wherever an order stub is expected, before the order exists.
		    return new NewOrderStub(number, editActions.Count - 1);
		}

        /// <summary>
		/// Creates a new delivery order in the stub.
		/// </summary>
		/// <param name="type">Order type.</param>
		/// <returns>Stub of the new delivery order.</returns>
		public INewDeliveryOrderStub CreateDeliveryOrder(IOrderType type)
		{
			// A closed session refuses new requests, the same as in CreateOrder.
			if (disposed)
				throw new ObjectDisposedException("Edit session");

            // No id is given here. This differs from the overload that takes an id, which queues a
            // different action type.
            var createDeliveryOrderAction = new CreateDeliveryOrder
                                        {
                                            Type = type
                                        };

            // Appended last, so the Count - 1 below is the index of this action.
            editActions.Add(createDeliveryOrderAction);

			// Same indexing rule as CreateOrder. The stub points at this queued creation action,
			// not at a delivery order that already exists.
			return new NewDeliveryOrderStub(number, editActions.Count - 1);
		}

        /// <summary>
		/// <para style="color: red;"><b>Warning: you have to guarantee that for every order id will be unique.</b></para>
		/// <para style="color: red;"><b>Warning: you have to guarantee that for every orderItemProduct inside single order id will be unique.</b></para>
		/// <para style="color: red;"><b>Warning: you have to guarantee that for every orderItemModifier inside single order id will be unique.</b></para>
		/// <para style="color: red;"><b>Warning: you have to guarantee that for every orderItemModifier inside single orderItemProduct id will be unique.</b></para>
		/// <para style="color: red;"><b>Warning: <see cref="IOrder"/>.<see cref="IOrderItemProduct"/>.<see cref="IOrderItemModifier"/> can contain <see cref="IProduct"/> with <see cref="IProduct">IProduct.Type</see> == <b>Modifier</b>.</b></para>
		/// Creates a new delivery order in the stub.
		/// </summary>
		/// <param name="type">Order type.</param>
		/// <param name="id">Guid for new order.</param>
		/// <returns>Stub of the new delivery order.</returns>
		public INewDeliveryOrderStub CreateDeliveryOrder(Guid id, IOrderType type)
		{
			// Checked before anything is queued.
			if (disposed)
				throw new ObjectDisposedException("Edit session");

            // The caller supplies the id. This method does not check it against ids already in use
            // or already queued in this session. The uniqueness the summary asks for is left to
            // the caller.
            var createDeliveryOrderAction = new CreateDeliveryOrderWithPredefinedId
                                        {
                                            Id = id,
                                            Type = type
                                        };

            // Appended last, so Count - 1 below is this action's index.
            editActions.Add(createDeliveryOrderAction);

			// Both overloads return the same stub type. Only the queued action type differs.
			return new NewDeliveryOrderStub(number, editActions.Count - 1);
		}

		/// <summary>
		/// Move order wherein.
		/// </summary>
		/// <param name="type">New order type.</param>
		/// <param name="order">Stub of the order being moved wherein.</param>
        public void SetOrderType(IOrderType type, IOrderStub order)
		{
			// Checked before anything is queued.
			if (disposed)
				throw new ObjectDisposedException("Edit session");

            // The order may be a stub of a new order queued earlier in this session or of an
            // existing one. Either way it is stored unchanged. This method returns nothing, so no
            // stub refers to this action.
            var setOrderTypeAction = new SetOrderType
                                         {
                                             Type = type,
                                             Order = order
                                         };

            // Only queued here. The order type changes only when the session's actions are
            // applied.
            editActions.Add(setOrderTypeAction);
		}

        /// <summary>
		/// <para style="color: red;"><b>Warning: you have to guarantee that for every orderItemProduct inside single order id will be unique.</b></para>
		/// <para style="color: red;"><b>Warning: you have to guarantee that for every orderItemModifier inside single order id will be unique.</b></para>
		/// <para style="color: red;"><b>Warning: you have to guarantee that for every orderItemModifier inside single orderItemProduct id will be unique.</b></para>
		/// <para style="color: red;"><b>Warning: <see cref="IOrder"/>.<see cref="IOrderItemProduct"/>.<see cref="IOrderItemModifier"/> can contain <see cref="IProduct"/> with <see cref="IProduct">IProduct.Type</see> == <b>Modifier</b>.</b></para>
		/// Add guest for existing order.
		/// </summary>
		/// <param name="name">New guest name.</param>
		/// <param name="order">Stub of the order.</param>
		/// <returns>Stub of the new order item guest</returns>
        public INewOrderItemGuestStub AddOrderGuest(string name, IOrderStub order)
		{
			// Checked before anything is queued.
			if (disposed)
				throw new ObjectDisposedException("Edit session");

            // The name is stored as given. This method does not check it for null, empty text or
            // duplicate guest names.
            var addOrderGuestAction = new AddOrderGuest
                                      {
                                          Name = name,
                                          Order = order
                                      };

            // Appended last, so the stub index below is this action's position.
            editActions.Add(addOrderGuestAction);

			// The guest stub can be passed to AddOrderItemProduct later in this same session,
			// before the guest exists.
			return new NewOrderItemGuestStub(number, editActions.Count - 1);
		}

        /// <summary>
		/// <para style="color: red;"><b>Warning: you have to guarantee that for every orderItemProduct inside single order id will be unique.</b></para>
		/// <para style="color: red;"><b>Warning: you have to guarantee that for every orderItemModifier inside single order id will be unique.</b></para>
		/// <para style="color: red;"><b>Warning: you have to guarantee that for every orderItemModifier inside single orderItemProduct id will be unique.</b></para>
		/// <para style="color: red;"><b>Warning: <see cref="IOrder"/>.<see cref="IOrderItemProduct"/>.<see cref="IOrderItemModifier"/> can contain <see cref="IProduct"/> with <see cref="IProduct">IProduct.Type</see> == <b>Modifier</b>.</b></para>
		/// Add guest for existing order.
		/// </summary>
		/// <param name="id">Guest id.</param>
		/// <param name="name">New guest name.</param>
		/// <param name="order">Stub of the order.</param>
		/// <returns>Stub of the new order item guest</returns>
		public INewOrderItemGuestStub AddOrderGuest(Guid id, string name, IOrderStub order)
		{
			// Checked before anything is queued.
			if (disposed)
				throw new ObjectDisposedException("Edit session");

            // The caller chooses the guest id. This method does not check it for uniqueness within
            // the order.
            var addOrderGuestAction = new AddOrderGuestWithId
                                      {
                                          Id = id,
                                          Name = name,
                                          Order = order
                                      };

            // Appended last, so the stub index below is this action's position.
            editActions.Add(addOrderGuestAction);

            // Same stub type as the overload without an id. Only the queued action carries the id.
            return new NewOrderItemGuestStub(number, editActions.Count - 1);
		}

		/// <summary>
		/// <para style="color: red;"><b>Warning: you have to guarantee that for every orderItemProduct inside single order id will be unique.</b></para>
		/// <para style="color: red;"><b>Warning: you have to guarantee that for every orderItemModifier inside single order id will be unique.</b></para>
		/// <para style="color: red;"><b>Warning: you have to guarantee that for every orderItemModifier inside single orderItemProduct id will be unique.</b></para>
		/// <para style="color: red;"><b>Warning: <see cref="IOrder"/>.<see cref="IOrderItemProduct"/>.<see cref="IOrderItemModifier"/> can contain <see cref="IProduct"/> with <see cref="IProduct">IProduct.Type</see> == <b>Modifier</b>.</b></para>
		/// Change the estimated order guests count.
		/// </summary>
		/// <param name="estimatedGuestsCount">New estimated guests count.</param>
		/// <param name="order">Stub of the order being changed.</param>
		public void ChangeEstimatedOrderGuestsCount(int estimatedGuestsCount, IOrderStub order)
		{		
			// Checked before anything is queued.
			if (disposed)
				throw new ObjectDisposedException("Edit session");

            // The count is stored as given. Zero and negative values are not rejected here.
            var changeOrderGuestsCountAction = new ChangeEstimatedOrderGuestsCount()
                                                   {
                                                       EstimatedGuestsCount = estimatedGuestsCount,
                                                       Order = order
                                                   };

            // Returns nothing, so no later call can refer to this change by stub.
            editActions.Add(changeOrderGuestsCountAction);
		}

        /// <summary>
		/// Add product for existing order.
		/// </summary>
        /// <param name="amount">Product amount.</param>
        /// <param name="product">Account type. Only products are supported, modifiers are not supported.</param>
		/// <param name="order">Product adding target order.</param>
		/// <param name="guest">Product target guest.</param>
		/// <returns>Item product stub.</returns>
        public INewOrderItemProductStub AddOrderItemProduct(decimal amount, IProduct product, IOrderStub order, IOrderItemGuestStub guest)
		{
			// Checked before anything is queued.
			if (disposed)
				throw new ObjectDisposedException("Edit session");

		    // Amount is decimal here, while modifier amounts below are int, so a product can be
		    // queued with a fractional quantity. This method does not check the product type, so
		    // keeping modifiers out is the caller's job, as the parameter note says.
		    var addOrderItemProductAction = new AddOrderItemProduct
		                                        {
		                                            Amount = amount,
                                                    Product = product,
                                                    Order = order,
                                                    Guest = guest
		                                        };

            // Appended last, so the stub index below is this action's position.
            editActions.Add(addOrderItemProductAction);

            // The returned stub can serve as the orderItemProduct argument of AddOrderItemModifier
            // later in the same session.
            return new NewOrderItemProductStub(number, editActions.Count - 1);
		}

		/// <summary>
		/// Add product for existing order.
		/// </summary>
		/// <param name="id">Product id.</param>
		/// <param name="amount">Product amount.</param>
		/// <param name="product">Account type. Only products are supported, modifiers are not supported.</param>
		/// <param name="order">Product adding target order.</param>
		/// <param name="guest">Product target guest.</param>
		/// <returns>Item product stub.</returns>
		public INewOrderItemProductStub AddOrderItemProduct(Guid id, decimal amount, IProduct product, IOrderStub order, IOrderItemGuestStub guest)
		{
			// Checked before anything is queued.
			if (disposed)
				throw new ObjectDisposedException("Edit session");

            // The caller supplies the item id. The uniqueness rules in the interface summaries are
            // not checked here.
            var addOrderItemProductAction = new AddOrderItemProductWithPredefinedId
                                                {
                                                    Id = id,
                                                    Amount = amount,
                                                    Product = product,
                                                    Order = order,
                                                    Guest = guest
                                                };

            // Appended last, so the stub index below is this action's position.
            editActions.Add(addOrderItemProductAction);

            // Same stub type as the other AddOrderItemProduct overloads.
            return new NewOrderItemProductStub(number, editActions.Count - 1);
		}

        /// <summary>
        /// Add product for existing order.
        /// </summary>
        /// <param name="id">Product id.</param>
        /// <param name="amount">Product amount.</param>
        /// <param name="course">Course.</param>
        /// <param name="product">Account type. Only products are supported, modifiers are not supported.</param>
        /// <param name="order">Product adding target order.</param>
        /// <param name="guest">Product target guest.</param>
        /// <returns>Item product stub.</returns>
        public INewOrderItemProductStub AddOrderItemProduct(Guid id, decimal amount, OrderItemCourse course, IProduct product, IOrderStub order, IOrderItemGuestStub guest)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // Combines a caller-chosen id with an explicit course. Each of the four overloads
            // queues its own action type, so whoever applies the actions can tell which fields
            // were set.
            var addOrderItemProductAction = new AddOrderItemProductWithPredefinedIdAndSpecificCourse
                                                {
                                                    Id = id,
                                                    Amount = amount,
                                                    Course = course,
                                                    Product = product,
                                                    Order = order,
                                                    Guest = guest
                                                };

            // Appended last, so the stub index below is this action's position.
            editActions.Add(addOrderItemProductAction);

            // Same stub type as the other AddOrderItemProduct overloads.
            return new NewOrderItemProductStub(number, editActions.Count - 1);
        }

        /// <summary>
        /// Add product for existing order.
        /// </summary>
        /// <param name="amount">Product amount.</param>
        /// <param name="course">Course.</param>
        /// <param name="product">Account type. Only products are supported, modifiers are not supported.</param>
        /// <param name="order">Product adding target order.</param>
        /// <param name="guest">Product target guest.</param>
        /// <returns>Item product stub.</returns>
        public INewOrderItemProductStub AddOrderItemProduct(decimal amount, OrderItemCourse course, IProduct product, IOrderStub order, IOrderItemGuestStub guest)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // Course is given but the id is not. This is the fourth of the four id/course
            // combinations.
            var addOrderItemProductAction = new AddOrderItemProductWithSpecificCourse
                                                {
                                                    Amount = amount,
                                                    Course = course,
                                                    Product = product,
                                                    Order = order,
                                                    Guest = guest
                                                };

            // Appended last, so the stub index below is this action's position.
            editActions.Add(addOrderItemProductAction);

            // Same stub type as the other AddOrderItemProduct overloads.
            return new NewOrderItemProductStub(number, editActions.Count - 1);
        }

        /// <summary>
		/// Add modifier for existing item product.
		/// </summary>
        /// <param name="amount">Modifier amount.</param>
        /// <param name="modifier">Account type. Only modifiers are supported, products are not supported.</param>
        /// <param name="parentGroup">Modifier parent group. Can be null.</param>
		/// <param name="order">Modifier adding target order.</param>
		/// <param name="orderItemProduct">Modifier adding target item product.</param>
		/// <returns>Item modifier stub.</returns>
        public INewOrderItemModifierStub AddOrderItemModifier(int amount, IProduct modifier, IProductGroup parentGroup,
                                                              IOrderStub order, IOrderItemProductStub orderItemProduct)
		{
			// Checked before anything is queued.
			if (disposed)
				throw new ObjectDisposedException("Edit session");

            // ParentGroup may be null, as the parameter note says. The modifier amount is an int,
            // unlike the decimal product amount.
            var addOrderItemModifierAction = new AddOrderItemModifier
                                                 {
                                                     Amount = amount,
                                                     Modifier = modifier,
                                                     ParentGroup = parentGroup,
                                                     Order = order,
                                                     OrderItemProduct = orderItemProduct
                                                 };

            // Appended last, so the stub index below is this action's position.
            editActions.Add(addOrderItemModifierAction);

            // The stub refers to this add action. It can be passed to
            // ChangeOrderItemModifierAmount or DeleteOrderItemModifier later in the same session.
            return new NewOrderItemModifierStub(number, editActions.Count - 1);
		}

		/// <summary>
		/// Add modifier for existing item product.
		/// </summary>
		/// <param name="id">Modifier id.</param>
		/// <param name="amount">Modifier amount.</param>
		/// <param name="modifier">Account type. Only modifiers are supported, products are not supported.</param>
		/// <param name="parentGroup">Modifier parent group. Can be null.</param>
		/// <param name="order">Modifier adding target order.</param>
		/// <param name="orderItemProduct">Modifier adding target item product.</param>
		/// <returns>Item modifier stub.</returns>
		public INewOrderItemModifierStub AddOrderItemModifier(Guid id, int amount, IProduct modifier, IProductGroup parentGroup, IOrderStub order, IOrderItemProductStub orderItemProduct)
		{
			// Checked before anything is queued.
			if (disposed)
				throw new ObjectDisposedException("Edit session");

            // The caller supplies the modifier id. This method does not check it for uniqueness
            // within the item or the order.
            var addOrderItemModifierAction = new AddOrderItemModifierWithPredefinedId
                                                 {
                                                     Id = id,
                                                     Amount = amount,
                                                     Modifier = modifier,
                                                     ParentGroup = parentGroup,
                                                     Order = order,
                                                     OrderItemProduct = orderItemProduct
                                                 };

            // Appended last, so the stub index below is this action's position.
            editActions.Add(addOrderItemModifierAction);

            // Same stub type as the overload without an id.
            return new NewOrderItemModifierStub(number, editActions.Count - 1);
		}

		/// <summary>
		/// <para style="color: red;"><b>Warning: you have to guarantee that for every order id will be unique.</b></para>
		/// <para style="color: red;"><b>Warning: <see cref="IOrder"/>.<see cref="IOrderItemProduct"/> can contain <see cref="IProduct"/> with <see cref="IProduct">IProduct.Type</see> != <b>Modifier</b>.</b></para>
		/// Change the existing item product amount.
		/// </summary>
		/// <param name="amount">Product amount. Product should be deleted, when amount is zero.</param>
		/// <param name="orderItemProduct">The stub of the order item product being changed.</param>
        public INewOrderItemProductStub ChangeOrderItemProductAmount(decimal amount, IExistingOrderItemProductStub orderItemProduct)
		{
			// Checked before anything is queued.
			if (disposed)
				throw new ObjectDisposedException("Edit session");

            // An amount of zero is stored like any other value. Per the parameter note, zero means
            // the product should be removed when the actions are applied. Negative amounts are not
            // rejected here.
            var changeOrderItemProductAmountAction = new ChangeOrderItemProductAmount
                                                         {
                                                             Amount = amount,
                                                             OrderItemProduct = orderItemProduct
                                                         };

            // Appended last, so the stub index below is this action's position.
            editActions.Add(changeOrderItemProductAmountAction);

            // The stub returned points at this change action, not at the item's original creation,
            // even though its type is the same as the one AddOrderItemProduct returns.
            return new NewOrderItemProductStub(number, editActions.Count - 1);
		}

        /// <summary>
		/// <para style="color: red;"><b>Warning: you have to guarantee that for every order id will be unique.</b></para>
		/// <para style="color: red;"><b>Warning: <see cref="IOrder"/>.<see cref="IOrderItemProduct"/> can contain <see cref="IProduct"/> with <see cref="IProduct">IProduct.Type</see> != <b>Modifier</b>.</b></para>
		/// Change the existing item product course.
		/// </summary>
        /// <param name="course">Course.</param>
        /// <param name="orderItemProduct">The stub of the order item product being changed.</param>
        public void ChangeOrderItemProductCourse(OrderItemCourse course, IExistingOrderItemProductStub orderItemProduct)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // Accepts only stubs of items that already exist, not stubs of items added in this
            // session. The parameter type enforces this.
            var changeOrderItemProductCourseAction = new ChangeOrderItemProductCourse
                                                         {
                                                             Course = course,
                                                             OrderItemProduct = orderItemProduct
                                                         };

            // Returns nothing, so no later call can refer to this change by stub.
            editActions.Add(changeOrderItemProductCourseAction);
        }

		/// <summary>
		/// <para style="color: red;"><b>Warning: you have to guarantee that for every order id will be unique.</b></para>
		/// <para style="color: red;"><b>Warning: <see cref="IOrder"/>.<see cref="IOrderItemProduct"/> can contain <see cref="IProduct"/> with <see cref="IProduct">IProduct.Type</see> != <b>Modifier</b>.</b></para>
		/// Move existing item product to the other guest.
		/// </summary>
		/// <param name="product">The stub of the order item product being moved.</param>
		/// <param name="destinationGuest">Target guest.</param>
        public void MoveOrderItemProduct(IExistingOrderItemProductStub product, IOrderItemGuestStub destinationGuest)
		{
			// Checked before anything is queued.
			if (disposed)
				throw new ObjectDisposedException("Edit session");

            // The item stays in its order. Only its guest changes.
            // MoveOrderItemProductToAnotherOrder is the method for moving between orders.
            var moveOrderItemProductAction = new MoveOrderItemProduct
                                                 {
                                                     Product = product,
                                                     DestinationGuest = destinationGuest
                                                 };

            // Returns nothing, so no later call can refer to this move by stub.
            editActions.Add(moveOrderItemProductAction);
		}

		/// <summary>
		/// <para style="color: red;"><b>Warning: you have to guarantee that for every order id will be unique.</b></para>
		/// <para style="color: red;"><b>Warning: <see cref="IOrder"/>.<see cref="IOrderItemProduct"/> can contain <see cref="IProduct"/> with <see cref="IProduct">IProduct.Type</see> != <b>Modifier</b>.</b></para>
		/// Change the existing item modifier amount.
		/// </summary>
		/// <param name="amount">Modifier amount. Modifier should be deleted, when amount is zero.</param>
		/// <param name="order">The stub of the order.</param>
		/// <param name="orderItemProduct">The stub of the order item product under edit.</param>
		/// <param name="orderItemModifier">The stub of the order item product modifier being changed.</param>
        public INewOrderItemModifierStub ChangeOrderItemModifierAmount(int amount, IOrderStub order, IOrderItemProductStub orderItemProduct, IOrderItemModifierStub orderItemModifier)
		{
			// Checked before anything is queued.
			if (disposed)
				throw new ObjectDisposedException("Edit session");

            // The order, product and modifier stubs are all stored together. Nothing here checks
            // that they belong to one another.
            var changeOrderItemModifierAmountAction = new ChangeOrderItemModifierAmount
                                                          {
                                                              Amount = amount,
                                                              Order = order,
                                                              OrderItemProduct = orderItemProduct,
                                                              OrderItemModifier = orderItemModifier
                                                          };

            // Appended last, so the stub index below is this action's position.
            editActions.Add(changeOrderItemModifierAmountAction);

            // As with product amounts, the returned stub points at this change action and not at
            // the modifier's creation.
            return new NewOrderItemModifierStub(number, editActions.Count - 1);
		}

		/// <summary>
		/// <para style="color: red;"><b>Warning: you have to guarantee that for every order id will be unique.</b></para>
		/// <para style="color: red;"><b>Warning: <see cref="IOrder"/>.<see cref="IOrderItemProduct"/> can contain <see cref="IProduct"/> with <see cref="IProduct">IProduct.Type</see> != <b>Modifier</b>.</b></para>
		/// Serve order item product.
		/// </summary>
		/// <param name="orderItemProduct">The stub of the order item product being served.</param>
		/// <param name="order">The stub of the order.</param>
        public void ServeOrderItemProduct(IOrderItemProductStub orderItemProduct, IOrderStub order)
		{
			// Checked before anything is queued.
			if (disposed)
				throw new ObjectDisposedException("Edit session");

            // Takes the general item stub, so an item added earlier in this same session can be
            // referred to.
            var serveOrderItemProductAction = new ServeOrderItemProduct
                                                  {
                                                      OrderItemProduct = orderItemProduct,
                                                      Order = order
                                                  };

            // Queuing both Serve and Unserve for the same item keeps both. They are applied in the
            // order they were queued.
            editActions.Add(serveOrderItemProductAction);
		}

		/// <summary>
		/// <para style="color: red;"><b>Warning: you have to guarantee that for every order id will be unique.</b></para>
		/// <para style="color: red;"><b>Warning: <see cref="IOrder"/>.<see cref="IOrderItemProduct"/> can contain <see cref="IProduct"/> with <see cref="IProduct">IProduct.Type</see> != <b>Modifier</b>.</b></para>
		/// Un-serve order item product.
		/// </summary>
		/// <param name="orderItemProduct">The stub of the order item product being un-served.</param>
		/// <param name="order">The stub of the order.</param>
        public void UnserveOrderItemProduct(IOrderItemProductStub orderItemProduct, IOrderStub order)
		{
			// Checked before anything is queued.
			if (disposed)
				throw new ObjectDisposedException("Edit session");

            // Reverses ServeOrderItemProduct. The two actions are applied in the order they appear
            // in the list.
            var unserveOrderItemProductAction = new UnserveOrderItemProduct
                                                    {
                                                        OrderItemProduct = orderItemProduct,
                                                        Order = order
                                                    };

            // Returns nothing, so no later call can refer to this change by stub.
            editActions.Add(unserveOrderItemProductAction);
		} 

		/// <summary>
		/// <para style="color: red;"><b>Warning: you have to guarantee that for every order id will be unique.</b></para>
		/// <para style="color: red;"><b>Warning: <see cref="IOrder"/>.<see cref="IOrderItemProduct"/> can contain <see cref="IProduct"/> with <see cref="IProduct">IProduct.Type</see> != <b>Modifier</b>.</b></para>
		/// Group order item products.
		/// </summary>
		/// <param name="orderItemProducts">The stubs of the order item products being grouped.</param>
		/// <param name="order">The stub of the order.</param>
        public void GroupOrderItemProducts(List<IOrderItemProductStub> orderItemProducts, IOrderStub order)
		{
			// Checked before anything is queued.
			if (disposed)
				throw new ObjectDisposedException("Edit session");

            // The list is stored as given. An empty list, a single item or repeated stubs are not
            // rejected here.
            var groupOrderItemProductsAction = new GroupOrderItemProducts
                                                   {
                                                       OrderItemProducts = orderItemProducts,
                                                       Order = order
                                                   };

            // Returns nothing, so no later call can refer to this grouping by stub.
            editActions.Add(groupOrderItemProductsAction);
		} 

		/// <summary>
		/// <para style="color: red;"><b>Warning: you have to guarantee that for every order id will be unique.</b></para>
		/// <para style="color: red;"><b>Warning: <see cref="IOrder"/>.<see cref="IOrderItemProduct"/> can contain <see cref="IProduct"/> with <see cref="IProduct">IProduct.Type</see> != <b>Modifier</b>.</b></para>
		/// Un-group order item products.
		/// </summary>
		/// <param name="orderItemProducts">The stubs of the order item products being un-grouped.</param>
		/// <param name="order">The stub of the order.</param>
        public void UngroupOrderItemProducts(List<IOrderItemProductStub> orderItemProducts, IOrderStub order)
		{
			// Checked before anything is queued.
			if (disposed)
				throw new ObjectDisposedException("Edit session");

            // Same storage rules as GroupOrderItemProducts. The list is kept as passed.
            var ungroupOrderItemProductsAction = new UngroupOrderItemProducts
                                                     {
                                                         OrderItemProducts = orderItemProducts,
                                                         Order = order
                                                     };

            // Returns nothing, so no later call can refer to this change by stub.
            editActions.Add(ungroupOrderItemProductsAction);
		} 

		/// <summary>
		/// <para style="color: red;"><b>Warning: you have to guarantee that for every order id will be unique.</b></para>
		/// <para style="color: red;"><b>Warning: <see cref="IOrder"/>.<see cref="IOrderItemProduct"/> can contain <see cref="IProduct"/> with <see cref="IProduct">IProduct.Type</see> != <b>Modifier</b>.</b></para>
		/// Delete guest from existing order.
		/// </summary>
		/// <param name="order">Stub of the order being changed.</param>
		/// <param name="guest">The stub of the guest being deleted.</param>
        public void DeleteOrderGuest(IOrderStub order, IOrderItemGuestStub guest)
		{
			// Checked before anything is queued.
			if (disposed)
				throw new ObjectDisposedException("Edit session");

            // Only the guest is named here. This method does not touch or check any products
            // queued for that guest.
            var deleteOrderGuestAction = new DeleteOrderGuest
                                             {
                                                 Order = order,
                                                 Guest = guest
                                             };

            // Queued after any earlier additions that used this guest stub, so those are applied
            // first.
            editActions.Add(deleteOrderGuestAction);
		}

		/// <summary>
		/// Rename guest.
		/// </summary>
		/// <param name="id">The id of the guest being renamed.</param>
		/// <param name="newName">Guest's new name.</param>
		/// <param name="order">Stub of the order being changed.</param>
		public void RenameOrderGuest(Guid id, string newName, IOrderStub order)
		{
			// Checked before anything is queued.
			if (disposed)
				throw new ObjectDisposedException("Edit session");

            // The guest is given as a raw id, not a stub. A guest created earlier in this session
            // with AddOrderGuest can be renamed only if its id was supplied at creation.
            var renameOrderGuestAction = new RenameOrderGuest
                                             {
                                                 Id = id,
                                                 NewName = newName,
                                                 Order = order
                                             };

            // Returns nothing, so no later call can refer to this rename by stub.
            editActions.Add(renameOrderGuestAction);
		}

		/// <summary>
		/// <para style="color: red;"><b>Warning: you have to guarantee that for every order id will be unique.</b></para>
		/// <para style="color: red;"><b>Warning: <see cref="IOrder"/>.<see cref="IOrderItemProduct"/> can contain <see cref="IProduct"/> with <see cref="IProduct">IProduct.Type</see> != <b>Modifier</b>.</b></para>
		/// Delete product from existing order.
		/// </summary>
		/// <param name="order">Stub of the order being changed.</param>
		/// <param name="orderItemProduct">The stub of the order item product being deleted.</param>
        public void DeleteOrderItemProduct(IOrderStub order, IOrderItemProductStub orderItemProduct)
		{
			// Checked before anything is queued.
			if (disposed)
				throw new ObjectDisposedException("Edit session");

            // Compare DeletePrintedOrderItemProduct, which also records a comment and write-off
            // options.
            var deleteOrderItemProductAction = new DeleteOrderItemProduct
                                                   {
                                                       Order = order,
                                                       OrderItemProduct = orderItemProduct
                                                   };

            // Returns nothing, so no later call can refer to this deletion by stub.
            editActions.Add(deleteOrderItemProductAction);
		}

		/// <summary>
		/// Delete modifier from existing order.
		/// </summary>
		/// <param name="order">Stub of the order being changed.</param>
		/// <param name="orderItemProduct">The stub of the order item product under edit.</param>
		/// <param name="orderItemModifier">The stub of the order item product modifier being deleted.</param>
		public void DeleteOrderItemModifier(IOrderStub order, IOrderItemProductStub orderItemProduct, IOrderItemModifierStub orderItemModifier)
		{
			// Checked before anything is queued.
			if (disposed)
				throw new ObjectDisposedException("Edit session");

            // All three stubs are stored together. Nothing here checks that they match one
            // another.
            var deleteOrderItemModifierAction = new DeleteOrderItemModifier
                                                    {
                                                        Order = order,
                                                        OrderItemProduct = orderItemProduct,
                                                        OrderItemModifier = orderItemModifier
                                                    };

            // Returns nothing, so no later call can refer to this deletion by stub.
            editActions.Add(deleteOrderItemModifierAction);
		}

		/// <summary>
		/// Queues removal of an item product together with a comment and write-off options. The
		/// values are stored as given, with no checks.
		/// </summary>
		public void DeletePrintedOrderItemProduct(string comment, WriteoffOptions writeoffOptions, IOrderStub order, IOrderItemProductStub orderItemProduct)
		{
			// Checked before anything is queued.
			if (disposed)
				throw new ObjectDisposedException("Edit session");

		    // This is a separate action type from DeleteOrderItemProduct. It carries the comment
		    // and write-off options that the plain delete does not.
		    var deletePrintedOrderItemProduct = new DeletePrintedOrderItemProduct
                                                    {
                                                        Comment = comment,
                                                        WriteoffOptions = writeoffOptions,
                                                        Order = order,
                                                        OrderItemProduct = orderItemProduct
                                                    };

			// Returns nothing, so no later call can refer to this deletion by stub.
			editActions.Add(deletePrintedOrderItemProduct);
		}

		/// <summary>
		/// The modifier counterpart of DeletePrintedOrderItemProduct, with the same extra comment
		/// and write-off options.
		/// </summary>
		public void DeletePrintedOrderItemModifier(string comment, WriteoffOptions writeoffOptions, IOrderStub order, IOrderItemProductStub orderItemProduct, IOrderItemModifierStub orderItemModifier)
		{
			// Checked before anything is queued.
			if (disposed)
				throw new ObjectDisposedException("Edit session");

		    // The order, product and modifier stubs are stored as given, with no cross-checking.
		    var deletePrintedOrderItemModifierAction = new DeletePrintedOrderItemModifier
		                                                   {
		                                                       Comment = comment,
                                                               WriteoffOptions = writeoffOptions,
		                                                       Order = order,
		                                                       OrderItemProduct = orderItemProduct,
		                                                       OrderItemModifier = orderItemModifier
		                                                   };

			// Returns nothing, so no later call can refer to this deletion by stub.
			editActions.Add(deletePrintedOrderItemModifierAction);
		}

		/// <summary>
		/// <para style="color: red;"><b>Warning: you have to guarantee that for every order id will be unique.</b></para>
		/// <para style="color: red;"><b>Warning: <see cref="IOrder"/>.<see cref="IOrderItemProduct"/> can contain <see cref="IProduct"/> with <see cref="IProduct">IProduct.Type</see> != <b>Modifier</b>.</b></para>
		/// Change order item comment.
		/// </summary>
		/// <param name="comment">New comment.</param>
		/// <param name="order">Stub of the order.</param>
		/// <param name="orderItemProduct">Stub of the order item product.</param>
        public void ChangeOrderItemComment(string comment, IOrderStub order, IOrderItemProductStub orderItemProduct)
		{
			// Checked before anything is queued.
			if (disposed)
				throw new ObjectDisposedException("Edit session");

		    // The comment is stored as given. DeleteOrderItemComment is a separate action, so
		    // passing null here does not queue a delete.
		    var changeOrderItemCommentAction = new ChangeOrderItemComment
		                                           {
		                                               Comment = comment,
		                                               Order = order,
		                                               OrderItemProduct = orderItemProduct
		                                           };

			// Returns nothing, so no later call can refer to this change by stub.
			editActions.Add(changeOrderItemCommentAction);
		}

		/// <summary>
		/// <para style="color: red;"><b>Warning: you have to guarantee that for every order id will be unique.</b></para>
		/// <para style="color: red;"><b>Warning: <see cref="IOrder"/>.<see cref="IOrderItemProduct"/> can contain <see cref="IProduct"/> with <see cref="IProduct">IProduct.Type</see> != <b>Modifier</b>.</b></para>
		/// Delete order item comment.
		/// </summary>
		/// <param name="order">Stub of the order.</param>
		/// <param name="orderItemProduct">Stub of the order item product.</param>
        public void DeleteOrderItemComment(IOrderStub order, IOrderItemProductStub orderItemProduct)
		{
			// Checked before anything is queued.
			if (disposed)
				throw new ObjectDisposedException("Edit session");

            // Removes the comment. No value is carried.
            var deleteOrderItemCommentAction = new DeleteOrderItemComment
                                                   {
                                                       Order = order,
                                                       OrderItemProduct = orderItemProduct
                                                   };

            // Returns nothing, so no later call can refer to this deletion by stub.
            editActions.Add(deleteOrderItemCommentAction);
		}

		/// <summary>
        /// <para style="color: red;"><b>Warning: you have to guarantee that for every order id will be unique.</b></para>
		/// <para style="color: red;"><b>Warning: <see cref="IOrder"/>.<see cref="IOrderItemProduct"/> can contain <see cref="IProduct"/> with <see cref="IProduct">IProduct.Type</see> != <b>Modifier</b>.</b></para>
		/// Change order item waiter.
		/// </summary>
		/// <param name="waiter">New waiter.</param>
		/// <param name="order">Stub of the order.</param>
		/// <param name="orderItemProduct">Stub of the order item product.</param>
        public void ChangeOrderItemWaiter(IUser waiter, IOrderStub order, IOrderItemProductStub orderItemProduct)
		{
			// Checked before anything is queued.
			if (disposed)
				throw new ObjectDisposedException("Edit session");

            // The waiter is stored as given and not checked here.
            var changeOrderItemWaiterAction = new ChangeOrderItemWaiter
                                                  {
                                                      Waiter = waiter,
                                                      Order = order,
                                                      OrderItemProduct = orderItemProduct
                                                  };

            // Returns nothing, so no later call can refer to this change by stub.
            editActions.Add(changeOrderItemWaiterAction);
		}

        /// <summary>
        /// <para style="color: red;"><b>Warning: you have to guarantee that for every order id will be unique.</b></para>
        /// <para style="color: red;"><b>Warning: <see cref="IOrder"/>.<see cref="IOrderItemProduct"/> can contain <see cref="IProduct"/> with <see cref="IProduct">IProduct.Type</see> != <b>Modifier</b>.</b></para>
		/// Add discount for existing order.
		/// </summary>
		/// <param name="discount">Type of discount appended for order.</param>
		/// <param name="order">Stub of the order being changed.</param>
        public void AddDiscount(IDiscountType discount, IOrderStub order)
		{
			// Checked before anything is queued.
			if (disposed)
				throw new ObjectDisposedException("Edit session");

            // Unlike AddFlexibleSumDiscount, no sum is carried here.
            var addDiscountAction = new AddDiscount
                                        {
                                            Discount = discount,
                                            Order = order
                                        };

            // Returns nothing. A discount added this way can be removed only through an
            // IDiscountItem, not through a stub.
            editActions.Add(addDiscountAction);
		}

		/// <summary>
		/// <para style="color: red;"><b>Warning: you have to guarantee that for every order id will be unique.</b></para>
		/// <para style="color: red;"><b>Warning: <see cref="IOrder"/>.<see cref="IOrderItemProduct"/> can contain <see cref="IProduct"/> with <see cref="IProduct">IProduct.Type</see> != <b>Modifier</b>.</b></para>
		/// Add discount for existing order.
		/// </summary>
        /// <param name="sum">Discount's sum.</param>
        /// <param name="discount">Type of discount appended for order.</param>
		/// <param name="order">Stub of the order being changed.</param>
        public void AddFlexibleSumDiscount(decimal sum, IDiscountType discount, IOrderStub order)
		{
			// Checked before anything is queued.
			if (disposed)
				throw new ObjectDisposedException("Edit session");

            // The sum is stored as given. Zero and negative values are not rejected here.
            var addFlexibleSumDiscountAction = new AddFlexibleSumDiscount
                                                   {
                                                       Sum = sum,
                                                       Discount = discount,
                                                       Order = order
                                                   };

            // Returns nothing, so no later call can refer to this discount by stub.
            editActions.Add(addFlexibleSumDiscountAction);
		}

        /// <summary>
        /// <para style="color: red;"><b>Warning: you have to guarantee that for every order id will be unique.</b></para>
        /// <para style="color: red;"><b>Warning: <see cref="IOrder"/>.<see cref="IOrderItemProduct"/> can contain <see cref="IProduct"/> with <see cref="IProduct">IProduct.Type</see> != <b>Modifier</b>.</b></para>
        /// Add loyalty discount card and automatically add discount by this card for existing order.
        /// Automatically detects current discount type for card and applicability by sum for this card and list of discounts with appliance by sum.
        /// </summary>
        /// <param name="cardNumber">Number of discount card for adding.</param>
        /// <param name="order">Stub of the order being changed.</param>
        /// <param name="discountCard">Some existing discount card for adding</param>
        public void AddDiscountByCardNumber(string cardNumber, IOrderStub order, IDiscountCard discountCard)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // Both the card number and the card object are stored. This method does not check that
            // they agree with each other, or that either one is present.
            var addDiscountByCardNumberAction = new AddDiscountByCardNumber
            {
                CardNumber = cardNumber,
                Order = order,
                DiscountCard = discountCard
            };
            // Returns nothing, so no later call can refer to this action by stub.
            editActions.Add(addDiscountByCardNumberAction);
        }
        
        /// <summary>
        /// <para style="color: red;"><b>Warning: you have to guarantee that for every order id will be unique.</b></para>
		/// <para style="color: red;"><b>Warning: <see cref="IOrder"/>.<see cref="IOrderItemProduct"/> can contain <see cref="IProduct"/> with <see cref="IProduct">IProduct.Type</see> != <b>Modifier</b>.</b></para>
        /// Add loyalty discount card and automatically add discount with fixed 'sum' by this card for existing order.
        /// Automatically detects current discount type for card and applicability by sum for this card and list of discounts with appliance by sum.
        /// </summary>
        /// <param name="cardNumber">Number of discount card for adding.</param>
        /// <param name="sum">Discount's sum.</param>
        /// <param name="order">Stub of the order being changed.</param>
        /// <param name="discountCard">Some existing discount card for adding</param>
        public void AddFlexibleSumDiscountByCardNumber(string cardNumber, decimal sum, IOrderStub order, IDiscountCard discountCard)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // Same as AddDiscountByCardNumber plus a fixed sum. The sum is not range-checked here.
            var addflexibleSumDiscountByCardNumberAction = new AddFlexibleSumDiscountByCardNumber
            {
                CardNumber = cardNumber,
                Sum = sum,
                Order = order,
                DiscountCard = discountCard
            };
            // Returns nothing, so no later call can refer to this action by stub.
            editActions.Add(addflexibleSumDiscountByCardNumberAction);
        }

        /// <summary>
        /// <para style="color: red;"><b>Warning: you have to guarantee that for every order id will be unique.</b></para>
        /// <para style="color: red;"><b>Warning: <see cref="IOrder"/>.<see cref="IOrderItemProduct"/> can contain <see cref="IProduct"/> with <see cref="IProduct">IProduct.Type</see> != <b>Modifier</b>.</b></para>
        /// Change the existing selective discount for specified products and modifiers.
        /// Use this function to edit your change set.
        /// </summary>
        /// <param name="order">Stub of the order being changed.</param> 
        /// <param name="discountType">Type of selective discount appended for order.</param>
        /// <param name="products">Stubs of products to which discounts are applied.</param>
        /// <param name="modifiers">Stubs of modifiers to which discounts are applied.</param>
        public void ChangeSelectiveDiscount(IOrderStub order, IDiscountType discountType, List<IOrderItemProductStub> products, List<IOrderItemModifierStub> modifiers)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // Both lists are stored as given. An empty product list and an empty modifier list are
            // each accepted here.
            var changeSelectiveProductDiscountAction = new ChangeSelectiveDiscount
                                                           {
                                                               Order = order,
                                                               DiscountType = discountType,
                                                               Products = products,
                                                               Modifiers = modifiers
                                                           };

            // Returns nothing, so no later call can refer to this change by stub.
            editActions.Add(changeSelectiveProductDiscountAction);
        }

		/// <summary>
		/// <para style="color: red;"><b>Warning: you have to guarantee that for every order id will be unique.</b></para>
		/// <para style="color: red;"><b>Warning: <see cref="IOrder"/>.<see cref="IOrderItemProduct"/> can contain <see cref="IProduct"/> with <see cref="IProduct">IProduct.Type</see> != <b>Modifier</b>.</b></para>
		/// Delete discount from existing order.
		/// </summary>
		/// <param name="discountItem">Discount to be deleted.</param>
		/// <param name="order">Stub of the order being changed.</param>
        public void DeleteDiscount(IDiscountItem discountItem, IOrderStub order)
		{
			// Checked before anything is queued.
			if (disposed)
				throw new ObjectDisposedException("Edit session");

            // The discount is given as an existing item, not a stub, so a discount queued earlier
            // in this same session cannot be referred to here.
            var deleteDiscountAction = new DeleteDiscount
                                           {
                                               DiscountItem = discountItem,
                                               Order = order
                                           };

            // Returns nothing, so no later call can refer to this deletion by stub.
            editActions.Add(deleteDiscountAction);
		}

		/// <summary>
		/// Add payment for existing order.
		/// </summary>
		/// <param name="paymentSum">Payment's sum.</param>
		/// <param name="additionalData">Some additional data, for example: customer name, card number, address</param>
		/// <param name="paymentType">Payment type.</param>
		/// <param name="order">The stub of the order being changed.</param>
		/// <returns>The stub of the new payment.</returns>
        public INewPaymentItemStub AddPaymentItem(decimal paymentSum, object additionalData, IPaymentType paymentType, IOrderStub order)
		{
			// Checked before anything is queued.
			if (disposed)
				throw new ObjectDisposedException("Edit session");

            // AdditionalData is an untyped object and is stored as given. Its contents are not
            // checked here.
            var addPaymentItemAction = new AddPaymentItem
                                           {
                                               PaymentSum = paymentSum,
                                               AdditionalData = additionalData,
                                               PaymentType = paymentType,
                                               Order = order
                                           };

            // Appended last, so the stub index below is this action's position.
            editActions.Add(addPaymentItemAction);

            // The payment stub can be passed to ChangePaymentItemSum or DeletePaymentItem later in
            // the same session.
            return new NewPaymentItemStub(number, editActions.Count - 1);
		}

		/// <summary>
		/// Add preliminary payment for existing order.
		/// </summary>
		/// <param name="paymentSum">Payment's sum.</param>
		/// <param name="additionalData">Some additional data, for example: customer name, card number, address</param>
		/// <param name="paymentType">Payment type.</param>
		/// <param name="order">The stub of the order being changed.</param>
		/// <returns>The stub of the new payment.</returns>
        public INewPaymentItemStub AddPreliminaryPaymentItem(decimal paymentSum, object additionalData, IPaymentType paymentType, IOrderStub order)
		{
			// Checked before anything is queued.
			if (disposed)
				throw new ObjectDisposedException("Edit session");

            // This is a separate action type from AddPaymentItem. The matching change and delete
            // methods are the preliminary ones.
            var addPreliminaryPaymentItemAction = new AddPreliminaryPaymentItem
                                                      {
                                                          PaymentSum = paymentSum,
                                                          AdditionalData = additionalData,
                                                          PaymentType = paymentType,
                                                          Order = order
                                                      };

            // Appended last, so the stub index below is this action's position.
            editActions.Add(addPreliminaryPaymentItemAction);

            // Same stub type as for ordinary payments. Which action it came from decides what kind
            // of payment it is.
            return new NewPaymentItemStub(number, editActions.Count - 1);
		}

		/// <summary>
		/// Add external payment for existing order.
		/// </summary>
		/// <param name="paymentSum">Payment's sum.</param>
		/// <param name="isProcessed">Is payment closed or open only</param>
		/// <param name="additionalData">Some additional data, for example: customer name, card number, address</param>
		/// <param name="paymentType">Payment type.</param>
		/// <param name="order">The stub of the order being changed.</param>
		/// <returns>The stub of the new payment.</returns>
		public INewPaymentItemStub AddExternalPaymentItem(decimal paymentSum, bool isProcessed, object additionalData, IPaymentType paymentType, IOrderStub order)
		{
			// Checked before anything is queued.
			if (disposed)
				throw new ObjectDisposedException("Edit session");

            // IsProcessed is stored as given. Per the parameter note, it marks whether the payment
            // is closed or only open.
            var addExternalPaymentItemAction = new AddExternalPaymentItem
                                                   {
                                                       PaymentSum = paymentSum,
                                                       IsProcessed = isProcessed,
                                                       AdditionalData = additionalData,
                                                       PaymentType = paymentType,
                                                       Order = order
                                                   };

            // Appended last, so the stub index below is this action's position.
            editActions.Add(addExternalPaymentItemAction);

            // Same stub type as for the other payment kinds.
            return new NewPaymentItemStub(number, editActions.Count - 1);
		} 

		/// <summary>
		/// Change payment items.
		/// </summary>
		/// <param name="paymentSum">New payment's sum.</param>
		/// <param name="minPaymentSum">Payment item min sum overriden value. Can be null. This payment item can't be changed by user.</param>
		/// <param name="maxPaymentSum">Payment item max sum overriden value. Can be null. This payment item can't be changed by user.</param>
		/// <param name="paymentItem">The stub of the payment being changed.</param>
		/// <param name="order">The stub of the order being changed.</param>
		public void ChangePaymentItemSum(decimal paymentSum, decimal? minPaymentSum, decimal? maxPaymentSum, IPaymentItemStub paymentItem, IOrderStub order)
		{
			// Checked before anything is queued.
			if (disposed)
				throw new ObjectDisposedException("Edit session");

            // A null minimum or maximum means that bound is not overridden. Nothing here checks
            // that the minimum is at most the maximum, or that the sum lies between them.
            var changePaymentItemSumAction = new ChangePaymentItemSum
                                                 {
                                                     PaymentSum = paymentSum,
                                                     MinPaymentSum = minPaymentSum,
                                                     MaxPaymentSum = maxPaymentSum,
                                                     PaymentItem = paymentItem,
                                                     Order = order
                                                 };

            // Returns nothing, so no later call can refer to this change by stub.
            editActions.Add(changePaymentItemSumAction);
		}

        /// <summary>
        /// Change preliminary payment items.
        /// </summary>
        /// <param name="paymentSum">New payment's sum.</param>
        /// <param name="paymentItem">The stub of the payment being changed.</param>
        /// <param name="order">The stub of the order being changed.</param>
        public void ChangePreliminaryPaymentItemSum(decimal paymentSum, IPaymentItemStub paymentItem, IOrderStub order)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // Unlike ChangePaymentItemSum, this action carries no minimum or maximum override.
            var changePreliminaryPaymentItemSumAction = new ChangePreliminaryPaymentItemSum
                                                            {
                                                                PaymentSum = paymentSum,
                                                                PaymentItem = paymentItem,
                                                                Order = order
                                                            };

            // Returns nothing, so no later call can refer to this change by stub.
            editActions.Add(changePreliminaryPaymentItemSumAction);
        }

		/// <summary>
		/// Delete payment item from order.
		/// </summary>
		/// <param name="paymentItem">The stub of the payment being deleted.</param>
		/// <param name="order">The stub of the order being changed.</param>
        public void DeletePaymentItem(IPaymentItemStub paymentItem, IOrderStub order)
		{
			// Checked before anything is queued.
			if (disposed)
				throw new ObjectDisposedException("Edit session");

            // Use DeletePreliminaryPaymentItem or DeleteExternalPaymentItem for the other payment
            // kinds. Each queues its own action type.
            var deletePaymentItemAction = new DeletePaymentItem
                                              {
                                                  PaymentItem = paymentItem,
                                                  Order = order
                                              };

            // Returns nothing, so no later call can refer to this deletion by stub.
            editActions.Add(deletePaymentItemAction);
		}

        /// <summary>
        /// Delete preliminary payment item from order.
        /// </summary>
        /// <param name="paymentItem">The stub of the payment being deleted.</param>
        /// <param name="order">The stub of the order being changed.</param>
        public void DeletePreliminaryPaymentItem(IPaymentItemStub paymentItem, IOrderStub order)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // The preliminary counterpart of DeletePaymentItem.
            var deletePreliminaryPaymentItemAction = new DeletePreliminaryPaymentItem
                                                         {
                                                             PaymentItem = paymentItem,
                                                             Order = order
                                                         };

            // Returns nothing, so no later call can refer to this deletion by stub.
            editActions.Add(deletePreliminaryPaymentItemAction);
        }

		/// <summary>
		/// Delete external payment item from order.
		/// </summary>
		/// <param name="paymentItem">The stub of the payment being deleted.</param>
		/// <param name="order">The stub of the order being changed.</param>
		public void DeleteExternalPaymentItem(IPaymentItemStub paymentItem, IOrderStub order)
		{
			// Checked before anything is queued.
			if (disposed)
				throw new ObjectDisposedException("Edit session");

            // The external counterpart of DeletePaymentItem.
            var deleteExternalPaymentItemAction = new DeleteExternalPaymentItem
                                                      {
                                                          PaymentItem = paymentItem,
                                                          Order = order
                                                      };

            // Returns nothing, so no later call can refer to this deletion by stub.
            editActions.Add(deleteExternalPaymentItemAction);
		}

		/// <summary>
		/// Create street in stub.
		/// </summary>
		/// <param name="id">Street id.</param>
		/// <param name="name">Street name.</param>
		/// <param name="city">City for street.</param>
		/// <returns>Stub of the new street.</returns>
		public INewStreetStub CreateStreet(Guid id, string name, ICity city)
		{
			// Checked before anything is queued.
			if (disposed)
				throw new ObjectDisposedException("Edit session");

		    // The caller supplies the id and city. This method does not check the id for
		    // uniqueness.
		    var createStreetWithPredefinedIdAction = new CreateStreetWithPredefinedId
		                                                 {
		                                                     Id = id,
		                                                     Name = name,
		                                                     City = city
		                                                 };

		    // Appended last, so the stub index below is this action's position.
		    editActions.Add(createStreetWithPredefinedIdAction);

            // Same stub type as the name-only overload.
            return new NewStreetStub(number, editActions.Count - 1);
		}

		/// <summary>
		/// Create street in stub.
		/// </summary>
		/// <param name="name">Street name.</param>
		/// <returns>Stub of the new street.</returns>
        public INewStreetStub CreateStreet(string name)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // Only a name is carried. No id or city is given.
            var createStreetAction = new CreateStreet
                                         {
                                             Name = name
                                         };

            // Appended last, so the stub index below is this action's position.
            editActions.Add(createStreetAction);

            // Same stub type as the overload that takes an id and city.
            return new NewStreetStub(number, editActions.Count - 1);
        }

		/// <summary>
		/// Change street's name.
		/// </summary>
		/// <param name="name">New street's name.</param>
        /// <param name="street">Stub of the street being changed.</param>
        public void ChangeStreetName(string name, IStreetStub street)
		{
			// Checked before anything is queued.
			if (disposed)
				throw new ObjectDisposedException("Edit session");


		    // The name is stored as given. It is not checked for null or empty text.
		    var changeStreetNameAction = new ChangeStreetName
		                                     {
		                                         Name = name,
		                                         Street = street
		                                     };

            // Returns nothing, so no later call can refer to this change by stub.
            editActions.Add(changeStreetNameAction);
		}

		/// <summary>
		/// Delete or restore street.
		/// </summary>
		/// <param name="delete">If true street will marked as deleted in other case will restored.</param>
		/// <param name="street">Stub of the street being deleted or restored.</param>
        public void DeleteOrRestoreStreet(bool delete, IStreetStub street)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // A single flag chooses the direction. True marks the street deleted and false
            // restores it.
            var deleteOrRestoreStreetAction = new DeleteOrRestoreStreet
                                                  {
                                                      Delete = delete,
                                                      Street = street
                                                  };

            // Returns nothing, so no later call can refer to this change by stub.
            editActions.Add(deleteOrRestoreStreetAction);
        }
        
        #region Client editor

        /// <summary>
		/// Create a new client.
		/// </summary>
		/// <param name="id">Client id.</param>
        /// <param name="name">Client name.</param>
        /// <param name="phones">Client phones.</param>
		/// <param name="cardNumber">Client magnetic card number.</param>
		/// <param name="dateCreated">Date and time when client was created.</param>
		/// <param name="priceCategory">Client price category.</param>
		/// <param name="cardDiscountType">Client card discount type.</param>
		/// <returns>Stub of the new client.</returns>
        public INewClientStub CreateClient(Guid id, string name, List<PhoneDto> phones, string cardNumber, DateTime? dateCreated, IPriceCategory priceCategory, IDiscountType cardDiscountType)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // dateCreated may be null. The id and card number are not checked here for uniqueness.
            var createClientAction = new CreateClient
                                         {
                                             Id = id,
                                             Name = name,
                                             Phones = phones,
                                             CardNumber = cardNumber,
                                             DateCreated = dateCreated,
                                             PriceCategory = priceCategory,
                                             CardDiscountType = cardDiscountType
                                         };

            // Appended last, so the stub index below is this action's position.
            editActions.Add(createClientAction);

            // The client stub can be passed to CreateDelivery or CreateReserve later in the same
            // session.
            return new NewClientStub(number, editActions.Count - 1);
        }

        /// <summary>
		/// Change client.
		/// </summary>
		/// <param name="client">Client stub.</param>
		/// <param name="linkedCounteragent">New linked counteragent.</param> 
        public void ChangeClientLinkedCounteragent(IClientStub client, IUser linkedCounteragent)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // The counteragent is stored as given.
            var changeClientLinkedCounteragentAction = new ChangeClientLinkedCounteragent
                                                           {
                                                               Client = client,
                                                               LinkedCounteragent = linkedCounteragent
                                                           };
            editActions.Add(changeClientLinkedCounteragentAction);
        }

        /// <summary>
        /// Change client name.
        /// </summary>
        /// <param name="name">New client name.</param>
        /// <param name="client">Client stub.</param>
        public void ChangeClientName(string name, IClientStub client)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // Name, surname and nick each have their own action type and can be queued separately.
            var changeClientNameAction = new ChangeClientName
                                             {
                                                 Name = name,
                                                 Client = client
                                             };
            editActions.Add(changeClientNameAction);
        }

        /// <summary>
        /// Change client surname.
        /// </summary>
        /// <param name="surname">New client surname.</param>
        /// <param name="client">Client stub.</param>
        public void ChangeClientSurname(string surname, IClientStub client)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var changeClientSurnameAction = new ChangeClientSurname
                                                {
                                                    Surname = surname,
                                                    Client = client
                                                };
            editActions.Add(changeClientSurnameAction);
        }

        /// <summary>
        /// Change client nick.
        /// </summary>
        /// <param name="nick">New client nick.</param>
        /// <param name="client">Client stub.</param>
        public void ChangeClientNick(string nick, IClientStub client)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var changeClientNickAction = new ChangeClientNick
                                             {
                                                 Nick = nick,
                                                 Client = client
                                             };
            editActions.Add(changeClientNickAction);
        }

        /// <summary>
        /// Change client card number.
        /// </summary>
        /// <param name="cardNumber">New client card number.</param>
        /// <param name="client">Client stub.</param>
        public void ChangeClientCardNumber(string cardNumber, IClientStub client)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // This method does not check the card number against the numbers of other clients.
            var changeClientCardNumberAction = new ChangeClientCardNumber
                                                   {
                                                       CardNumber = cardNumber,
                                                       Client = client
                                                   };
            editActions.Add(changeClientCardNumberAction);
        }

        /// <summary>
        /// Change client comment.
        /// </summary>
        /// <param name="comment">New client comment.</param>
        /// <param name="client">Client stub.</param>
        public void ChangeClientComment(string comment, IClientStub client)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var changeClientCommentAction = new ChangeClientComment
                                                 {
                                                     Comment = comment,
                                                     Client = client
                                                 };
            editActions.Add(changeClientCommentAction);
        }

        /// <summary>
        /// Change client phones.
        /// </summary>
        /// <param name="phones">New phone list</param>
        /// <param name="client">Client stub.</param>
        public void ChangeClientPhones(List<PhoneDto> phones, IClientStub client)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // The list given takes the place of the client's phone list, as the parameter note
            // says. It is stored as given.
            var changeClientPhonesAction = new ChangeClientPhones
                                               {
                                                   Phones = phones,
                                                   Client = client
                                               };
            editActions.Add(changeClientPhonesAction);
        }

        /// <summary>
        /// Change client emails.
        /// </summary>
        /// <param name="emails">New emails list</param>
        /// <param name="client">Client stub.</param>
        public void ChangeClientEmails(List<EmailDto> emails, IClientStub client)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var changeClientEmailsAction = new ChangeClientEmails
                                               {
                                                   Emails = emails,
                                                   Client = client
                                               };
            editActions.Add(changeClientEmailsAction);
        }

        /// <summary>
        /// Change client adresses.
        /// </summary>
        /// <param name="addresses">New addresses list</param>
        /// <param name="mainAddressIndex">New index of the main address.</param>
        /// <param name="client">Client stub.</param>
        public void ChangeClientAddresses(List<AddressDto> addresses, int? mainAddressIndex, IClientStub client)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // The main address index may be null. Nothing here checks that it lies within the
            // address list.
            var changeClientAddressesAction = new ChangeClientAddresses
                                                   {
                                                       Addresses = addresses,
                                                       MainAddressIndex = mainAddressIndex,
                                                       Client = client
                                                   };
            editActions.Add(changeClientAddressesAction);
        }

        /// <summary>
        /// Change index of the main address.
        /// </summary>
        /// <param name="mainAddressIndex">New index of the main address.</param>
        /// <param name="client">Client stub.</param>
        public void ChangeClientMainAddressIndex(int mainAddressIndex, IClientStub client)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // Not checked here against the number of addresses. Example: with 2 addresses, valid
            // indexes are 0 and 1, but 5 is still queued.
            var changeClientMainAddressIndexAction = new ChangeClientMainAddressIndex
                                                         {
                                                             MainAddressIndex = mainAddressIndex,
                                                             Client = client
                                                         };
            editActions.Add(changeClientMainAddressIndexAction);
        }

        /// <summary>
        /// Change isInBlacklist and reason.
        /// </summary>
        /// <param name="isInBlacklist">New isInBlacklist.</param>
        /// <param name="reason">New reason.</param>
        /// <param name="client">Client stub.</param>
        public void ChangeClientBlacklistInfo(bool isInBlacklist, string reason, IClientStub client)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // The flag and the reason are carried together, so one action sets both.
            var changeClientBlacklistInfoAction = new ChangeClientBlacklistInfo
                                                      {
                                                          IsInBlacklist = isInBlacklist,
                                                          Reason = reason,
                                                          Client = client
                                                      };
            editActions.Add(changeClientBlacklistInfoAction);
        }

        /// <summary>
        /// Change braratroNetId.
        /// </summary>
        /// <param name="braratroNetId">New braratroNetId.</param>
        /// <param name="client">Client stub.</param>
        public void ChangeClientBraratroNetId(Guid braratroNetId, IClientStub client)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var changeClientBraratroNetId = new ChangeClientBraratroNetId
                                            {
                                                BraratroNetId = braratroNetId,
                                                Client = client
                                            };
            editActions.Add(changeClientBraratroNetId);
        }

        /// <summary>
        /// Change braratroBizId.
        /// </summary>
        /// <param name="braratroBizId">New braratroBizId.</param>
        /// <param name="client">Client stub.</param>
        public void ChangeClientBraratroBizId(Guid braratroBizId, IClientStub client)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var changeClientBraratroBizdId = new ChangeClientBraratroBizId
                                             {
                                                 BraratroBizId = braratroBizId,
                                                 Client = client
                                             };
            editActions.Add(changeClientBraratroBizdId);
        }

        #endregion
        
        #region Delivery editor
        
        /// <summary>
        /// Create a new delivery in stub.
        /// </summary>
        /// <param name="id">Delivery id.</param>
        /// <param name="number">Delivery number. Can be null. Max - 99.</param>
        /// <param name="creationTime">Create data and time.</param>
        /// <param name="phone">Customer phone.</param>
        /// <param name="address">Customer's elements and structured fields of the address for away.</param>
        /// <param name="sourceKey">Sale chanel source key.</param>
        /// <param name="duration">Allotment delivery time.</param>
        /// <param name="expectedDeliverTime">Expected delivery time selected by the waiter.</param>
        /// <param name="deliveryOrder">Order of the delivery.</param>
        /// <param name="client">Client of the delivery.</param>
        /// <param name="deliveryOperator">Operator of the delivery.</param>
        /// <returns>Stub of the new delivery.</returns>
        public INewDeliveryStub CreateDelivery(Guid id, int? number, DateTime creationTime, string phone, AddressDto address, string sourceKey, TimeSpan duration, DateTime expectedDeliverTime, IDeliveryOrderStub deliveryOrder, IClientStub client, IUser deliveryOperator)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // The number may be null. The maximum of 99 in the parameter note is not enforced
            // here.
            var createDeliveryAction = new CreateDelivery
                                           {
                                               Id = id,
                                               Number = number,
                                               CreationTime = creationTime,
                                               Phone = phone,
                                               Address = address,
                                               SourceKey = sourceKey,
                                               Duration = duration,
                                               ExpectedDeliverTime = expectedDeliverTime,
                                               DeliveryOrder = deliveryOrder,
                                               Client = client,
                                               DeliveryOperator = deliveryOperator
                                           };


            editActions.Add(createDeliveryAction);

            // this.number is needed because the parameter named number hides the session field.
            // Without the qualifier, the stub would get the delivery number instead of the session
            // number.
            return new NewDeliveryStub(this.number, editActions.Count - 1);
        }

		/// <summary>
		/// Change the delivery problem status.
		/// </summary>
		/// <param name="hasProblem">New problem status.</param>
		/// <param name="delivery">Stub of the delivery being changed.</param>
        public void ChangeDeliveryProblemStatus(bool hasProblem, IDeliveryStub delivery)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var changeDeliveryProblemStatusAction = new ChangeDeliveryProblemStatus
                                                        {
                                                            HasProblem = hasProblem,
                                                            Delivery = delivery
                                                        };

            editActions.Add(changeDeliveryProblemStatusAction);   
        }

		/// <summary>
		/// Change the delivery problem comment.
		/// </summary>
		/// <param name="comment">New comment.</param>
        /// <param name="delivery">Stub of the delivery being changed.</param>
        public void ChangeDeliveryProblemComment(string comment, IDeliveryStub delivery)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var changeDeliveryProblemCommentAction = new ChangeDeliveryProblemComment
                                                         {
                                                             Comment = comment,
                                                             Delivery = delivery
                                                         };

            editActions.Add(changeDeliveryProblemCommentAction);  
        }

		/// <summary>
		/// Change the delivery phone.
		/// </summary>
		/// <param name="phone">New phone.</param>
        /// <param name="delivery">Stub of the delivery being changed.</param>
        public void ChangeDeliveryPhone(string phone, IDeliveryStub delivery)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var changeDeliveryPhoneAction = new ChangeDeliveryPhone
                                                {
                                                    Phone = phone,
                                                    Delivery = delivery
                                                };

            editActions.Add(changeDeliveryPhoneAction);
        }

		/// <summary>
		/// Change the delivery email.
		/// </summary>
		/// <param name="email">New email.</param>
        /// <param name="delivery">Stub of the delivery being changed.</param>
		public void ChangeDeliveryEmail(string email, IDeliveryStub delivery)
		{
			// Checked before anything is queued.
			if (disposed)
				throw new ObjectDisposedException("Edit session");

			var changeDeliveryEmailAction = new ChangeDeliveryEmail
			{
				Email = email,
				Delivery = delivery
			};

			editActions.Add(changeDeliveryEmailAction);
		}

		/// <summary>
		/// Change the delivery comment.
		/// </summary>
		/// <param name="comment">New comment.</param>
        /// <param name="delivery">Stub of the delivery being changed.</param>
        public void ChangeDeliveryComment(string comment, IDeliveryStub delivery)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var changeDeliveryCommentAction = new ChangeDeliveryComment
                                                  {
                                                      Comment = comment,
                                                      Delivery = delivery
                                                  };

            editActions.Add(changeDeliveryCommentAction);
        }

		/// <summary>
		/// Change the delivery expected deliver time.
		/// </summary>
		/// <param name="expectedDeliverTime">New expected deliver time.</param>
        /// <param name="delivery">Stub of the delivery being changed.</param>
        public void ChangeDeliveryExpectedDeliverTime(DateTime expectedDeliverTime, IDeliveryStub delivery)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var changeDeliveryExpectedDeliverTimeAction = new ChangeDeliveryExpectedDeliverTime
                                                              {
                                                                  ExpectedDeliverTime = expectedDeliverTime,
                                                                  Delivery = delivery
                                                              };

            editActions.Add(changeDeliveryExpectedDeliverTimeAction);
        }

		/// <summary>
		/// Change the delivery order predicted cooking complete time.
		/// </summary>
		/// <param name="predictedCookingCompleteTime">New predicted cooking complete time.</param>
        /// <param name="delivery">Stub of the delivery being changed.</param>
        public void ChangeDeliveryOrderPredictedCookingCompleteTime(DateTime? predictedCookingCompleteTime, IDeliveryStub delivery)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // A null time is stored as null. It is not turned into a default time.
            var changeDeliveryOrderPredictedCookingCompleteTimeAction = new ChangeDeliveryOrderPredictedCookingCompleteTime
                                                                            {
                                                                                PredictedCookingCompleteTime =
                                                                                    predictedCookingCompleteTime,
                                                                                Delivery = delivery
                                                                            };

            editActions.Add(changeDeliveryOrderPredictedCookingCompleteTimeAction);
        }

		/// <summary>
		/// Change the delivery predicted deliver time.
		/// </summary>
		/// <param name="predictedDeliveryTime">New predicted deliver time.</param>
        /// <param name="delivery">Stub of the delivery being changed.</param>
        public void ChangeDeliveryPredictedDeliveryTime(DateTime? predictedDeliveryTime, IDeliveryStub delivery)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var changeDeliveryPredictedDeliveryTimeAction = new ChangeDeliveryPredictedDeliveryTime
                                                                {
                                                                    PredictedDeliveryTime = predictedDeliveryTime,
                                                                    Delivery = delivery
                                                                };

            editActions.Add(changeDeliveryPredictedDeliveryTimeAction);
        }

		/// <summary>
		/// Change the delivery away address.
		/// </summary>
		/// <param name="address">New away address.</param>
        /// <param name="delivery">Stub of the delivery being changed.</param>
        public void ChangeDeliveryAddress(AddressDto address, IDeliveryStub delivery)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var changeDeliveryAddressAction = new ChangeDeliveryAddress
                                                  {
                                                      Address = address,
                                                      Delivery = delivery
                                                  };

            editActions.Add(changeDeliveryAddressAction);
        }

		/// <summary>
		/// Change the delivery courier properties.
		/// </summary>
		/// <param name="isCourierSelectedManually">Value showing is courier selected manually by operator.</param>
		/// <param name="delivery">Stub of the delivery being changed.</param>
		/// <param name="courier">Courier.</param>
        public void ChangeDeliveryCourier(bool isCourierSelectedManually, IDeliveryStub delivery, IUser courier)
		{
			// Checked before anything is queued.
			if (disposed)
				throw new ObjectDisposedException("Edit session");

		    // The manual-selection flag and the courier are stored together in one action.
		    var changeDeliveryCourierAction = new ChangeDeliveryCourier
		                                          {
		                                              IsCourierSelectedManually = isCourierSelectedManually,
		                                              Delivery = delivery,
		                                              Courier = courier
		                                          };

		    editActions.Add(changeDeliveryCourierAction);     
		}

		/// <summary>
		/// Set the delivery confirmed.
		/// </summary>
		/// <param name="delivery">Stub of the delivery being changed.</param>
        public void SetDeliveryConfirmed(IDeliveryStub delivery)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // Carries no time. ChangeDeliveryConfirmTime is a separate action.
            var setDeliveryConfirmedAction = new SetDeliveryConfirmed
                                                 {
                                                     Delivery = delivery
                                                 };
            editActions.Add(setDeliveryConfirmedAction);  
        }

		/// <summary>
		/// Change the DeliveryConfirmTime.
		/// </summary>
		/// <param name="confirmTime">New confirm time.</param>
		/// <param name="delivery">Stub of the delivery being changed.</param>
        public void ChangeDeliveryConfirmTime(DateTime? confirmTime, IDeliveryStub delivery)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var changeDeliveryConfirmTimeAction = new ChangeDeliveryConfirmTime
                                                      {
                                                          ConfirmTime = confirmTime,
                                                          Delivery = delivery
                                                      };
            editActions.Add(changeDeliveryConfirmTimeAction); 
        }

		/// <summary>
		/// Set the delivery unconfirmed.
		/// </summary>
		/// <param name="delivery">Stub of the delivery being changed.</param>
        public void SetDeliveryUnconfirmed(IDeliveryStub delivery)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // Confirm and unconfirm are separate actions. If both are queued, they are applied in
            // the order they were queued.
            var setDeliveryUnconfirmedAction = new SetDeliveryUnconfirmed
                                                   {
                                                       Delivery = delivery
                                                   };
            editActions.Add(setDeliveryUnconfirmedAction);  
        }

        /// <summary>
        /// Set the delivery undelivered.
        /// </summary>
        /// <param name="delivery">Stub of the delivery being changed.</param>
        public void SetDeliveryUndelivered(IDeliveryStub delivery)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var setDeliveryUndeliveredAction = new SetDeliveryUndelivered
                                                   {
                                                       Delivery = delivery
                                                   };
            editActions.Add(setDeliveryUndeliveredAction);
        }

        /// <summary>
        /// Set the delivery Delivered.
        /// </summary>
        /// <param name="delivery">Stub of the delivery being changed.</param>
        public void SetDeliveryDelivered(IDeliveryStub delivery)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var setDeliveryDeliveredAction = new SetDeliveryDelivered
                                                 {
                                                     Delivery = delivery
                                                 };
            editActions.Add(setDeliveryDeliveredAction); 
        }

		/// <summary>
		/// Change the delivery actual deliver time.
		/// </summary>
		/// <param name="actualDeliverTime">New hands over to the cashier time.</param>
		/// <param name="delivery">Stub of the delivery being changed.</param>
        public void ChangeDeliveryActualDeliverTime(DateTime? actualDeliverTime, IDeliveryStub delivery)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var changeDeliveryActualDeliverTimeAction = new ChangeDeliveryActualDeliverTime
                                                            {
                                                                ActualDeliverTime = actualDeliverTime,
                                                                Delivery = delivery
                                                            };

            editActions.Add(changeDeliveryActualDeliverTimeAction); 
        }

		/// <summary>
		/// Change the delivery allotment time.
		/// </summary>
		/// <param name="duration">New allotment time.</param>
		/// <param name="delivery">Stub of the delivery being changed.</param>
        public void ChangeDeliveryDuration(TimeSpan? duration, IDeliveryStub delivery)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // The duration may be null here, unlike in CreateDelivery.
            var changeDeliveryDurationAction = new ChangeDeliveryDuration
                                                   {
                                                       Duration = duration,
                                                       Delivery = delivery
                                                   };

            editActions.Add(changeDeliveryDurationAction); 
        }

		/// <summary>
		/// Change the delivery operator.
		/// </summary>
		/// <param name="delivery">Stub of the delivery being changed.</param>
		/// <param name="deliveryOperator">New delivery operator.</param>
        public void ChangeDeliveryOperator(IDeliveryStub delivery, IUser deliveryOperator)
		{
			// Checked before anything is queued.
			if (disposed)
				throw new ObjectDisposedException("Edit session");

		    var changeDeliveryOperatorAction = new ChangeDeliveryOperator
		                                           {
		                                               Delivery = delivery,
		                                               DeliveryOperator = deliveryOperator
		                                           };

		    editActions.Add(changeDeliveryOperatorAction); 
		}

		/// <summary>
		/// Change SplitBetweenPersons delivery property.
		/// </summary>
		/// <param name="splitBetweenPersons">New SplitBetweenPersons property value.</param>
		/// <param name="delivery">Stub of the delivery being changed.</param>
        public void ChangeDeliverySplitBetweenPersons(bool splitBetweenPersons, IDeliveryStub delivery)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var changeDeliverySplitBetweenPersonsAction = new ChangeDeliverySplitBetweenPersons
                                                                   {
                                                                       SplitBetweenPersons = splitBetweenPersons,
                                                                       Delivery = delivery
                                                                   };

            editActions.Add(changeDeliverySplitBetweenPersonsAction); 
        }

        /// <summary>
        /// Set the AuthorizedInBraratroNet to true.
        /// </summary>
        /// <param name="delivery">Stub of the delivery being changed.</param>
        public void SetDeliveryCustomerAuthorizedInBraratroNet(IDeliveryStub delivery)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // Carries no value. It can only set the flag to true, as the summary says.
            var setDeliveryCustomerAuthorizedInBraratroNetAction = new SetDeliveryCustomerAuthorizedInBraratroNet
                                                                   {
                                                                       Delivery = delivery
                                                                   };

            editActions.Add(setDeliveryCustomerAuthorizedInBraratroNetAction); 
        }

        /// <summary>
        /// Set the AuthorizedInBraratroBiz to true.
        /// </summary>
        /// <param name="delivery">Stub of the delivery being changed.</param>
         public void SetDeliveryCustomerAuthorizedInBraratroBiz(IDeliveryStub delivery)
         {
             // Checked before anything is queued.
             if (disposed)
                 throw new ObjectDisposedException("Edit session");

            var setDeliveryCustomerAuthorizedInBraratroBizAction = new SetDeliveryCustomerAuthorizedInBraratroBiz
                                                                   {
                                                                       Delivery = delivery
                                                                   };

             editActions.Add(setDeliveryCustomerAuthorizedInBraratroBizAction); 
         }

        /// <summary>
        /// Change the person count of delivery.
        /// </summary>
        /// <param name="personsCount">New person count value.</param>
        /// <param name="delivery">Stub of the delivery being changed.</param>
        public void ChangeDeliveryPersonsCount(int personsCount, IDeliveryStub delivery)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // Zero and negative counts are not rejected here.
            var changeDeliveryPersonsCountAction = new ChangeDeliveryPersonsCount
                                                       {
                                                           PersonsCount = personsCount,
                                                           Delivery = delivery
                                                       };

            editActions.Add(changeDeliveryPersonsCountAction); 
        }

		/// <summary>
		/// Change delivery marketing source.
		/// </summary>
		/// <param name="delivery">Stub of the delivery being changed.</param>
		/// <param name="marketingSource">New marketing source value.</param>
        public void ChangeDeliveryMarketingSource(IDeliveryStub delivery, IMarketingSource marketingSource)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var changeDeliveryMarketingSourceAction = new ChangeDeliveryMarketingSource
                                                          {
                                                              Delivery = delivery,
                                                              MarketingSource = marketingSource
                                                          };

            editActions.Add(changeDeliveryMarketingSourceAction); 
        }

		/// <summary>
		/// Change latitude and longitude properties of the delivery.
		/// </summary>
		/// <param name="latitude">Latitude coordinate value.</param>
		/// <param name="longitude">Longitude coordinate value.</param>
		/// <param name="delivery">Stub of the delivery being changed.</param>
		public void ChangeDeliveryLocation(double? latitude, double? longitude, IDeliveryStub delivery)
        {
	        // Checked before anything is queued.
	        if (disposed)
		        throw new ObjectDisposedException("Edit session");

	        // Latitude and longitude are stored separately. One can be null while the other is
	        // set, and neither is range-checked here.
	        var changeDeliveryLocationAction = new ChangeDeliveryLocation
	                                               {
	                                                   Latitude = latitude,
	                                                   Longitude = longitude,
	                                                   Delivery = delivery
	                                               };

	        editActions.Add(changeDeliveryLocationAction);
        }
        #endregion
        
        #region Reserve editor

        /// <summary>
		/// Create reserve in the stub.
		/// </summary>
		/// <param name="estimatedStartTime">The reserve estimated start time.</param>
		/// <param name="client">Client stub.</param>
		/// <param name="tables">Reserve tables.</param>
		/// <returns>Stub of the new reserve.</returns>
        public INewReserveStub CreateReserve(DateTime estimatedStartTime, IClientStub client, List<ITable> tables)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // The client may be a stub from CreateClient earlier in this session.
            var createReserveAction = new CreateReserve
                                          {
                                              EstimatedStartTime = estimatedStartTime,
                                              Client = client,
                                              Tables = tables
                                          };

            // Appended last, so the stub index below is this action's position.
            editActions.Add(createReserveAction);

            // The stub refers to this queued creation action.
            return new NewReserveStub(number, editActions.Count - 1);
        }

		/// <summary>
		/// Create banquet in the stub.
		/// </summary>
		/// <param name="estimatedStartTime">The banquet estimated start time.</param>
		/// <param name="client">Client stub.</param>
		/// <param name="tables">Banquet tables.</param>
        /// <returns>Stub of the new banquet.</returns>
        public INewReserveStub CreateBanquet(DateTime estimatedStartTime, IClientStub client, List<ITable> tables)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // Same fields as CreateReserve, but a distinct action type marks it as a banquet.
            var createBanquetAction = new CreateBanquet
                                          {
                                              EstimatedStartTime = estimatedStartTime,
                                              Client = client,
                                              Tables = tables
                                          };

            // Appended last, so the stub index below is this action's position.
            editActions.Add(createBanquetAction);

            // A banquet is returned as a reserve stub, so the reserve change methods below accept
            // it.
            return new NewReserveStub(number, editActions.Count - 1);
        }

        /// <summary>
        /// Create banquet in the stub based on existing order.
        /// </summary> 
        /// <param name="estimatedStartTime">The banquet estimated start time.</param>
        /// <param name="client">Client stub.</param>
        /// <param name="order">Stub of order to open banquet by.</param>
        /// <returns>Stub of the new banquet.</returns>
        public INewReserveStub CreateBanquet(DateTime estimatedStartTime, IClientStub client, IOrderStub order)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // An order is given in place of tables.
            var createBanquetAction = new CreateBanquetFromOrder
                                          {
                                              EstimatedStartTime = estimatedStartTime,
                                              Client = client,
                                              Order = order
                                          };

            // Appended last, so the stub index below is this action's position.
            editActions.Add(createBanquetAction);

            // Same reserve stub type as the other creation methods.
            return new NewReserveStub(number, editActions.Count - 1);
        }

		/// <summary>
		/// Change the reserve comment.
		/// </summary>
		/// <param name="comment">New comment.</param>
		/// <param name="reserve">Stub of the reserve being changed.</param>
        public void ChangeReserveComment(string comment, IReserveStub reserve)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var changeReserveCommentAction = new ChangeReserveComment
                                                 {
                                                     Comment = comment,
                                                     Reserve = reserve
                                                 };

            editActions.Add(changeReserveCommentAction);
        }

		/// <summary>
		/// Change the reserve duration.
		/// </summary>
		/// <param name="duration">New reserve duration.</param>
        /// <param name="reserve">Stub of the reserve being changed.</param>
        public void ChangeReserveDuration(TimeSpan duration, IReserveStub reserve)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // Zero and negative durations are not rejected here.
            var changeReserveDurationAction = new ChangeReserveDuration
                                                  {
                                                      Duration = duration,
                                                      Reserve = reserve
                                                  };

            editActions.Add(changeReserveDurationAction);
        }

		/// <summary>
		/// Change the reserve estimated start time.
		/// </summary>
		/// <param name="estimatedStartTime">New estimated start time.</param>
        /// <param name="reserve">Stub of the reserve being changed.</param>
        public void ChangeReserveEstimatedStartTime(DateTime estimatedStartTime, IReserveStub reserve)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var changeReserveEstimatedStartTimeAction = new ChangeReserveEstimatedStartTime
                                                            {
                                                                EstimatedStartTime = estimatedStartTime,
                                                                Reserve = reserve
                                                            };

            editActions.Add(changeReserveEstimatedStartTimeAction);
        }

		/// <summary>
		/// ChangeReserveGuestsCount.
		/// </summary>
		/// <param name="guestsCount">New guests count.</param>
		/// <param name="reserve">Stub of the reserve being changed.</param>
        public void ChangeReserveGuestsCount(int guestsCount, IReserveStub reserve)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var changeReserveGuestsCountAction = new ChangeReserveGuestsCount
                                                     {
                                                         GuestsCount = guestsCount,
                                                         Reserve = reserve
                                                     };

            editActions.Add(changeReserveGuestsCountAction);
        }

		/// <summary>
		/// Change the reserve tables.
		/// </summary>
		/// <param name="tables">New tables.</param>
        /// <param name="reserve">Stub of the reserve being changed.</param>
        public void ChangeReserveTables(List<ITable> tables, IReserveStub reserve)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var changeReserveTablesAction = new ChangeReserveTables
                                                {
                                                    Tables = tables,
                                                    Reserve = reserve
                                                };

            editActions.Add(changeReserveTablesAction);
        }

		/// <summary>
		/// Change the reserve start reminder.
		/// </summary>
		/// <param name="shouldRemind">New estimated start reminder status.</param>
        /// <param name="reserve">Stub of the reserve being changed.</param>
        public void ChangeReserveReminder(bool shouldRemind, IReserveStub reserve)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var changeReserveReminderAction = new ChangeReserveReminder
                                                  {
                                                      ShouldRemind = shouldRemind,
                                                      Reserve = reserve
                                                  };

            editActions.Add(changeReserveReminderAction);
        } 

		/// <summary>
		/// Bind reserve to order.
		/// </summary>
        /// <param name="reserve">Stub of the new reserve.</param>
		/// <param name="order">Stub of the existing order.</param>
        public void BindReserveToOrder(IReserveStub reserve, IOrderStub order)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var bindReserveToOrderAction = new BindReserveToOrder
                                               {
                                                   Reserve = reserve,
                                                   Order = order
                                               };

            editActions.Add(bindReserveToOrderAction);
        }

		/// <summary>
		/// Activate reserve.
		/// </summary>
		/// <param name="reserve">Stub of the existing reserve.</param>
		/// <returns>Stub of the new order based on the reserve.</returns>
        public INewOrderStub ActivateReserve(IReserveStub reserve)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // Only the reserve is carried. The new order comes into being when this action is
            // applied.
            var activateReserveAction = new ActivateReserve
                                            {
                                                Reserve = reserve
                                            };

            // Appended last, so the stub index below is this action's position.
            editActions.Add(activateReserveAction);

            // An order stub pointing at the activation action, so items can be added to the
            // resulting order within the same session.
            return new NewOrderStub(number, editActions.Count - 1);
        }

		/// <summary>
		/// Reopen reserve.
		/// </summary>
		/// <param name="reserve">Stub of the existing reserve.</param>
        public void ReopenReserve(IReserveStub reserve)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var reopenReserveAction = new ReopenReserve
                                          {
                                              Reserve = reserve
                                          };

            editActions.Add(reopenReserveAction); 
        }

		/// <summary>
		/// Recover corrupt reserve.
		/// </summary>
		/// <param name="reserve">Stub of the corrupt reserve.</param>
        /// <returns>Stub of the created order.</returns>
        public INewOrderStub RecoverCorruptedReserve(IReserveStub reserve)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var recoverCorruptedReserveAction = new RecoverCorruptedReserve
                                                    {
                                                        Reserve = reserve
                                                    };

            editActions.Add(recoverCorruptedReserveAction);

            // Like ActivateReserve, this returns an order stub pointing at this action.
            return new NewOrderStub(number, editActions.Count - 1);
        }

        /// <summary>
        /// Start the Banquet.
        /// Note!!! If Banquet with such id cannot be found or banquet status is not correct, you will get nothing. (read About Banquet States)
        /// </summary>
        /// <param name="reserve">Stub of the 'Not Started Banquet' reserve we are trying to Start. </param>
        /// <param name="waiter">Waiter IUser object.</param>
        public void StartBanquet(IExistingReserveStub reserve, IUser waiter)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // The parameter type allows only reserves that already exist, so a banquet created in
            // this same session cannot be started here.
            var startBanquetAction = new StartBanquet
                                         {
                                             Reserve = reserve,
                                             Waiter = waiter
                                         };

            editActions.Add(startBanquetAction);
        } 
        #endregion

        /// <summary>
        /// Change the OriginName
        /// </summary>
        /// <param name="originName">New OriginName.</param>
        /// <param name="order">Stub of the order being changed.</param>
        public void ChangeOrderOriginName(string originName, IOrderStub order)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var changeOrderOriginNameAction = new ChangeOrderOriginName
                                                  {
                                                      OriginName = originName,
                                                      Order = order
                                                  };

            editActions.Add(changeOrderOriginNameAction);
        }

        /// <summary>
        /// <para>Move existing item product to another order.</para>
        /// </summary>
        /// <param name="product">The stub of the order item product being moved.</param>
        /// <param name="destinationGuest">Target guest in destination order.</param>
        /// <param name="destinationOrder">The stub of the destination order.</param>
        public void MoveOrderItemProductToAnotherOrder(IExistingOrderItemProductStub product, IOrderItemGuestStub destinationGuest, IOrderStub destinationOrder)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // The guest and order stubs are stored together. Nothing here checks that the guest
            // belongs to the destination order.
            var moveOrderItemProductToAnotherOrderAction = new MoveOrderItemProductToAnotherOrder
                                                               {
                                                                   Product = product,
                                                                   DestinationGuest = destinationGuest,
                                                                   DestinationOrder = destinationOrder
                                                               };

            editActions.Add(moveOrderItemProductToAnotherOrderAction);
        }

        /// <summary>
        /// Reset property IsPrintedDeliveryBillActual of Delivery.
        /// </summary>
        /// <param name="delivery">Stub of the delivery being changed.</param>
        public void ResetIsPrintedDeliveryBillActual(IDeliveryStub delivery)
        {
            // Checked before anything is queued.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // Carries no value. It only resets the flag.
            var resetIsPrintedDeliveryBillActualAction = new ResetIsPrintedDeliveryBillActual
                                                             {
                                                                 Delivery = delivery
                                                             };

            editActions.Add(resetIsPrintedDeliveryBillActualAction);
        }
	}
}
