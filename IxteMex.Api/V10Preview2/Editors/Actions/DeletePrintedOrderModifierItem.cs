/*
 * Deletes a modifier entry that was already printed on a product item of an order, records the
 * write-off, and prints a service cheque that announces the deletion. CheckEntityStubs and
 * PreCheckArguments validate the stubs and required properties without touching order data.
 * WriteChanges turns the three stubs into builders, taken from entities created earlier in the
 * session or converted from the stubs. It then runs CheckArguments and Apply in that order, and
 * finally registers the order as changed in the session cache.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Editors.Stubs;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Print;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IEntity = IxteMexApiV10::IxteMex.Api.Data.Common.IEntity;
using IRemovalType = Brarovo.CashServer.Services.Data.IRemovalType;

namespace IxteMex.Api.V10Preview2.Editors.Actions
{
    using IxteMexApiV10::IxteMex.Api;
	[Serializable]
	internal sealed class DeletePrintedOrderModifierItem : IEditActionBase
	{
		/// <summary>
		/// Deletion comment; its format is checked in PreCheckArguments, and it is carried into the
		/// deletion method, the deletion call and the cheque reason.
		/// </summary>
		public string Comment { get; set; }

		/// <summary>
		/// Required; its RemovalType.Id selects the server removal type, and its optional User is
		/// resolved as the user given for the write-off.
		/// </summary>
		public WriteoffOptions WriteoffOptions { get; set; }

		/// <summary>
		/// The only stub whose Id is returned for locking; it may be a new-entity stub or an
		/// existing one.
		/// </summary>
		public IOrderStub Order { get; set; }

		public IOrderProductItemStub OrderItemProduct { get; set; }

		public IOrderModifierItemStub OrderModifierItem { get; set; }

		private static void Apply(string comment, WriteoffOptions writeoffOptions, IBaseOrderBuilder order,
			IProductOrderItemBuilder orderItemProduct, IChoiceBindingEntryBuilder deletingItem, SessionContext context)
		{
			// The order's waiter is preferred; an order without a waiter falls back to the session
			// user.
			var openingUser = order.Waiter ?? context.User;
			var removalType = ServiceFactory.Instance.ServerEntities.Get<IRemovalType>(writeoffOptions.RemovalType.Id);

			// Stays null when the write-off options name no user, and is passed on as null.
			var user = writeoffOptions.User == null ? null : EditSessionWriter.GetUser(writeoffOptions.User);

			EditSessionWriter.CheckWriteoffOptions(comment, writeoffOptions, removalType, user);

			var deletionMethod = EditSessionWriter.CreateDeletionMethod(comment, writeoffOptions, removalType, user, openingUser);

			try
			{
				// Extension hook that may veto the deletion before anything changes. Its
				// DeleteOperationException is rethrown as EntityUsingException for the order, with
				// the modifier's name prefixed to the message.
				ServiceFactory.Instance.ApiExtensions.ActionOnBeforeDeletePrintedItem(
					order, new[] {deletingItem.Id}, deletionMethod, context.User);
			}
			catch (DeleteOperationException exception)
			{
				throw new EntityUsingException(order.Id,
					$@"Cannot delete “{deletingItem.GetEntryName()}”. {exception.Message}");
			}

			// Deletes a one-element sequence; Single() throws unless exactly one deleted modifier
			// comes back, and that entry is what the cheque lists.
			var deletingModifier = ServiceFactory.Instance.Orders.DeletePrintedModifiers(
				order, deletingItem.AsSequence(), orderItemProduct, deletionMethod,
				context.User, context.AuthData, deletionMethod.RemovalType.Name, 0, deletionMethod.Comment
			).Single();

			// Confirmed result sums are recalculated only for a bill cancelled without
			// confirmation, so they reflect the removed modifier.
			if (order.BillCancelledWithoutConfirmation)
			{
				ServiceFactory.Instance.Orders.RecalculateConfirmedResultSums(order);
			}

			// Kitchen cheque reason built from the removal type name and the deletion method's
			// comment.
			var reason = string.Format(Localization.Resources.OrderScreenLocalResources.KitchenChequeDeletionReasonFormat,
				removalType.Name, deletionMethod.Comment);

			PrintManager.Instance.PrintModifiersDeletedServiceCheque(order, new List<IChoiceBindingEntry> {deletingModifier}, reason,
				ServiceFactory.Instance.Orders.CreatePrinterCounter(order));
		}

		string IEditActionBase.Description =>
			$@"{GetType().Name} (Mofifier: '{(OrderModifierItem as IEntity)?.Id}', Order Item: {(OrderItemProduct as IEntity)?.Id}, Order: '{(Order as IEntity)?.Id}')";
		/// <summary>
		/// Only the order is locked; the product item and modifier are covered by the order's lock.
		/// </summary>
		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			if (Order is IEntity entity) yield return entity.Id;
		}

		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			// Deleting printed modifiers needs the same permission as deleting printed items; access
			// is checked against the order in CheckArguments.
			yield return Permission.CAN_DELETE_PRINTED;
		}

		/// <summary>
		/// Each null property fails with the qualified name, e.g.
		/// "DeletePrintedOrderModifierItem.Order".
		/// </summary>
		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if (WriteoffOptions == null) throw new ArgumentNullException($@"{nameof(DeletePrintedOrderModifierItem)}.{nameof(WriteoffOptions)}");
			if (Order == null) throw new ArgumentNullException($@"{nameof(DeletePrintedOrderModifierItem)}.{nameof(Order)}");
			if (OrderItemProduct == null) throw new ArgumentNullException($@"{nameof(DeletePrintedOrderModifierItem)}.{nameof(OrderItemProduct)}");
			if (OrderModifierItem == null) throw new ArgumentNullException($@"{nameof(DeletePrintedOrderModifierItem)}.{nameof(OrderModifierItem)}");
			PreCheckArguments(Comment, WriteoffOptions, Order, OrderItemProduct, OrderModifierItem);
		}

		private void PreCheckArguments([AutoGenerated] string comment, [AutoGenerated] WriteoffOptions writeoffOptions,
			[AutoGenerated] IOrderStub order, [AutoGenerated] IOrderProductItemStub orderItemProduct,
			[AutoGenerated] IOrderModifierItemStub orderModifierItem)
		{
			EditSessionWriter.PreCheckDeletionComment(comment);
		}

		private void CheckArguments([AutoGenerated] string comment, [AutoGenerated] WriteoffOptions writeoffOptions,
			[AutoGenerated] IBaseOrderBuilder order, [AutoGenerated] IProductOrderItemBuilder orderItemProduct,
			[AutoGenerated] IChoiceBindingEntryBuilder orderModifierItem, SessionContext context)
		{
			// The printed state is read from the parent product item, not from the modifier;
			// unprinted items must go through DeleteOrderItemModifier.
			if (orderItemProduct.PrintTime == null)
			{
				throw new ConstraintViolationException("Order item modifier {0} ({1}) wasn't printed and cannot be deleted with “DeletePrintedOrderItemModifier” method. Use “DeleteOrderItemModifier” instead.",
					orderModifierItem.GetEntryName(), orderModifierItem.Id);
			}

			// Rejects a modifier already marked deleted, such as one removed by an earlier action
			// in the same session.
			if (orderModifierItem.IsDeleted())
			{
				throw new ConstraintViolationException("Order item modifier {0} ({1}) has already been deleted and cannot be deleted again.",
					orderModifierItem.GetEntryName(), orderModifierItem.Id);
			}

			EditSessionWriter.CheckOrderStatusIsNew(order.Status);

			EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
			// The modifier is wrapped as the right side of Either, so this check treats it as a
			// choice entry rather than a root order item.
			EditSessionWriter.CheckBillCancelledWithoutConfirmation(order, context.User,
				Either<IRootOrderItem, IChoiceBindingEntry>.CreateRight(orderModifierItem));
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities,
			IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			var comment = Comment;
			var writeoffOptions = WriteoffOptions;
			// Stubs are resolved to builders here. The product item is converted against the
			// resolved order, and the modifier against the resolved product item, so this order of
			// resolution is needed.
			var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
			var orderItemProduct = EditSessionWriter.GetOrderProductItem(
				createdEntities, OrderItemProduct, () => EditSessionWriter.ConvertOrderProductItem(OrderItemProduct, order));
			var orderModifierItem = EditSessionWriter.GetOrderModifierItem(
				createdEntities, OrderModifierItem, () => EditSessionWriter.ConvertOrderModifierItem(OrderModifierItem, orderItemProduct));

			CheckArguments(comment, writeoffOptions, order, orderItemProduct, orderModifierItem, context);
			Apply(comment, writeoffOptions, order, orderItemProduct, orderModifierItem, context);
			// Registers the modified order so that the session cache treats it as changed.
			context.CachedEntities.AddChangedOrder(order);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			// An existing order stub is checked as a base order entity; existing item and modifier
			// stubs get no check here, only new ones.
			if (Order is INewEntityStub)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
			else
				EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);

			if (OrderItemProduct is INewEntityStub)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)OrderItemProduct, sessionNumber, actionIndex);
			if (OrderModifierItem is INewEntityStub)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)OrderModifierItem, sessionNumber, actionIndex);
		}

		public override string ToString()
		{
			// Each stub prints its Id when it is an entity, otherwise its own ToString, or "null"
			// when unset.
			return string.Format("{0}: Comment=\"{1}\", WriteoffOptions=\"{2}\", Order=\"{3}\", OrderItemProduct=\"{4}\", OrderModifierItem=\"{5}\"",
				GetType().Name,
				Comment,
				WriteoffOptions,
				(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null",
				(OrderItemProduct as IEntity)?.Id.ToString() ?? OrderItemProduct?.ToString() ?? "null",
				(OrderModifierItem as IEntity)?.Id.ToString() ?? OrderModifierItem?.ToString() ?? "null");
		}
	}
}
