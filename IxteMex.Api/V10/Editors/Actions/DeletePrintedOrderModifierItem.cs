/*
 * Implements an edit-session action that deletes a modifier from an order item that has already
 * been printed, recording the deletion as a write-off with a removal type and comment.
 * CheckEntityStubs and PreCheckArguments validate the payload before any data is touched.
 * WriteChanges then turns the order, item and modifier stubs into builders and runs CheckArguments
 * before Apply. Apply lets API extensions reject the deletion, removes the modifier through the
 * order service, recalculates confirmed sums when the flag calls for it, and prints a service
 * cheque for the kitchen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using IxteMex.Api.Extensions;

namespace IxteMex.Api.V10.Editors.Actions
{
	using Editors = IxteMex.Api.Editors;
	using Services = Brarovo.CashServer.Services;

	/// <summary>
	/// Represents edit action payload: deletion of printed order item modifier.
	/// </summary>
	[Serializable]
	sealed class DeletePrintedOrderModifierItem: IEditActionBase
	{
		static void Apply(
			string comment,
			IxteMex.Api.Data.Orders.WriteoffOptions writeoffOptions,
			IBaseOrderBuilder order, 
			IProductOrderItemBuilder orderItemProduct, 
			IChoiceBindingEntryBuilder deletingItem, 
			SessionContext context)
		{
			// When the order has no waiter, the session user stands in; this value goes only into
			// the deletion method.
			var waiter = order.Waiter ?? context.User;
			// The removal type is looked up by the id in the write-off options, so an unknown id
			// fails here, before any check or change.
			var removalType = Services.ServiceFactory.Instance.ServerEntities.Get<Services.Data.IRemovalType>
				(writeoffOptions.RemovalType.Id);

			// The write-off user is resolved only when the options name one; otherwise null is
			// passed on to the check and the deletion method.
			var writeOffUser = writeoffOptions.User is null ? null : EditSessionWriter.GetUser(writeoffOptions.User);

			// The options are checked before the deletion method is built, so an invalid
			// combination stops the action before any extension hook or deletion runs.
			EditSessionWriter.CheckWriteoffOptions(comment, writeoffOptions, removalType, writeOffUser);

			var deletionMethod = EditSessionWriter.CreateDeletionMethod(comment, writeoffOptions, removalType, writeOffUser, waiter);

			try
			{
				// Extensions can refuse the deletion by throwing DeleteOperationException; it is
				// rethrown as EntityUsingException with the order id and the modifier's name, and
				// nothing is deleted.
				Services.ServiceFactory.Instance.ApiExtensions
					.ActionOnBeforeDeletePrintedItem(order, new[] {deletingItem.Id}, deletionMethod, context.User);
			}
			catch (Services.Exceptions.DeleteOperationException e)
			{
				throw new Exceptions.EntityUsingException(order.Id, $"Cannot delete “{deletingItem.GetEntryName()}”. {e.Message}");
			}
			// Exactly one modifier is passed in, so Single expects exactly one deleted entry back
			// and throws on any other count.
			var deletedModifier = Services.ServiceFactory.Instance.Orders.DeletePrintedModifiers(
				order,
				deletingItem.AsSequence(),
				orderItemProduct,
				deletionMethod,
				context.User,
				context.AuthData,
				deletionMethod.RemovalType.Name,
				0m,
				deletionMethod.Comment).Single();

			// Confirmed result sums are recalculated only for orders whose bill was cancelled
			// without confirmation.
			if (order.BillCancelledWithoutConfirmation)
				Services.ServiceFactory.Instance.Orders.RecalculateConfirmedResultSums(order);

			// The cheque reason is built from the localized format with the removal type name and
			// the write-off comment.
			var deletionReason = string.Format(IxteMex.Localization.Resources.OrderScreenLocalResources.KitchenChequeDeletionReasonFormat, removalType.Name, deletionMethod.Comment);
			IxteMex.Api.PrintManager.Instance.PrintModifiersDeletedServiceCheque(order, new[] {deletedModifier}, deletionReason, Services.ServiceFactory.Instance.Orders.CreatePrinterCounter(order));
		}

		/// <summary>
		/// Writeoff comment.
		/// </summary>
		public string Comment { get; set; }

		/// <summary>
		/// Writeoff options.
		/// </summary>
		public IxteMex.Api.Data.Orders.WriteoffOptions WriteoffOptions { get; set; }

		public Editors.Stubs.IOrderStub Order { get; set; }

		public Editors.Stubs.IOrderProductItemStub OrderItemProduct { get; set; }

		public Editors.Stubs.IOrderModifierItemStub OrderModifierItem { get; set; }

		/// <summary>
		/// Ids appear only for stubs that implement IEntity; for new-entity stubs the slots stay
		/// empty.
		/// </summary>
		string IEditActionBase.Description => $"{GetType().Name} (Mofifier: '{(OrderModifierItem as IxteMex.Api.Data.Common.IEntity)?.Id}', Order Item: {(OrderItemProduct as IxteMex.Api.Data.Common.IEntity)?.Id}, Order: '{(Order as IxteMex.Api.Data.Common.IEntity)?.Id}')";

		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			// Only an order stub that implements IEntity yields an id to lock; other stubs yield
			// no locked entity.
			if (Order is IxteMex.Api.Data.Common.IEntity order)
			{
				yield return order.Id;
			}
		}

		/// <summary>
		/// Deleting printed modifiers needs the same permission as deleting printed items; access is
		/// checked per order in CheckArguments.
		/// </summary>
		IEnumerable<Brarovo.Data.Permission> IEditActionBase.GetRequiredPermissions()
		{
			yield return Brarovo.Data.Permission.CAN_DELETE_PRINTED;
		}

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			// Each payload field is checked in turn, so the exception names the first missing
			// field only.
			if (WriteoffOptions == null)
			{
				throw new ArgumentNullException($"{nameof(DeletePrintedOrderModifierItem)}.{nameof(WriteoffOptions)}");
			}
			if (Order == null)
			{
				throw new ArgumentNullException($"{nameof(DeletePrintedOrderModifierItem)}.{nameof(Order)}");
			}
			if (OrderItemProduct == null)
			{
				throw new ArgumentNullException($"{nameof(DeletePrintedOrderModifierItem)}.{nameof(OrderItemProduct)}");
			}
			if (OrderModifierItem == null)
			{
				throw new ArgumentNullException($"{nameof(DeletePrintedOrderModifierItem)}.{nameof(OrderModifierItem)}");
			}

			// The private overload checks only the comment; the other arguments are passed through
			// without use.
			PreCheckArguments(
				Comment,
				WriteoffOptions,
				Order,
				OrderItemProduct,
				OrderModifierItem);
		}

		void PreCheckArguments(
			[AutoGenerated] string comment,
			[AutoGenerated] IxteMex.Api.Data.Orders.WriteoffOptions writeoffOptions,
			[AutoGenerated] Editors.Stubs.IOrderStub order,
			[AutoGenerated] Editors.Stubs.IOrderProductItemStub orderItemProduct,
			[AutoGenerated] Editors.Stubs.IOrderModifierItemStub orderModifierItem)
		{
			EditSessionWriter.PreCheckDeletionComment(comment);
		}

		void CheckArguments(
			[AutoGenerated] string comment,
			[AutoGenerated] IxteMex.Api.Data.Orders.WriteoffOptions writeoffOptions,
			[AutoGenerated] IBaseOrderBuilder order,
			[AutoGenerated] IProductOrderItemBuilder orderItemProduct,
			[AutoGenerated] IChoiceBindingEntryBuilder orderModifierItem,
			SessionContext context)
		{
			// Printed status is taken from the product item's PrintTime, not from the modifier, so
			// every modifier of a printed item qualifies.
			if (orderItemProduct.PrintTime == null)
			{
				throw new Exceptions.ConstraintViolationException("Order item modifier {0} ({1}) wasn't printed and cannot be deleted with “DeletePrintedOrderItemModifier” method. Use “DeleteOrderItemModifier” instead.", orderModifierItem.GetEntryName(), orderModifierItem.Id);
			}
			// A modifier that is already deleted is rejected, so the same deletion cannot be
			// written twice.
			if (orderModifierItem.IsDeleted())
			{
				throw new Exceptions.ConstraintViolationException("Order item modifier {0} ({1}) has already been deleted and cannot be deleted again.", orderModifierItem.GetEntryName(), orderModifierItem.Id);
			}

			// The order must be new and the session user must have access to it; the
			// bill-cancellation check then receives the modifier wrapped as the right side of the
			// Either.
			EditSessionWriter.CheckOrderStatusIsNew(order.Status);
			EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
			EditSessionWriter.CheckBillCancelledWithoutConfirmation(order, context.User, Either<IRootOrderItem, IChoiceBindingEntry>.CreateRight(orderModifierItem));
		}

		void IEditActionBase.WriteChanges(
			SessionContext context,
			IDictionary<int, object> createdEntities,
			IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities,
			int i)
		{
			var comment = Comment;
			var writeoffOptions = WriteoffOptions;
			// The resolution order matters: the item is converted against the resolved order, and
			// the modifier is converted against the resolved item.
			var order = EditSessionWriter.GetOrder(
				createdEntities,
				context.CachedEntities,
				Order);
			var orderItemProduct = EditSessionWriter.GetOrderProductItem(
				createdEntities,
				OrderItemProduct,
				() => EditSessionWriter.ConvertOrderProductItem(OrderItemProduct, order));
			var orderModifierItem = EditSessionWriter.GetOrderModifierItem(
				createdEntities,
				OrderModifierItem,
				() => EditSessionWriter.ConvertOrderModifierItem(OrderModifierItem, orderItemProduct));

			// All checks run before Apply, so a failed check leaves the order unchanged.
			CheckArguments(comment, writeoffOptions, order, orderItemProduct, orderModifierItem, context);
			Apply(comment, writeoffOptions, order, orderItemProduct, orderModifierItem, context);
			// The order is registered as changed only after Apply has finished without throwing.
			context.CachedEntities.AddChangedOrder(order);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			if (Order is Editors.Stubs.INewEntityStub)
			{
				EditSessionWriter.CheckNewEntityStub((Editors.Stubs.NewEntityStub)Order, sessionNumber, actionIndex);
			}
			else
			{
				// An order that is not a new-entity stub must pass the existing-entity check; the
				// item and modifier are checked only when they are new-entity stubs.
				EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
			}
			if (OrderItemProduct is Editors.Stubs.INewEntityStub)
			{
				EditSessionWriter.CheckNewEntityStub((Editors.Stubs.NewEntityStub)OrderItemProduct, sessionNumber, actionIndex);
			}
			if (OrderModifierItem is Editors.Stubs.INewEntityStub)
			{
				EditSessionWriter.CheckNewEntityStub((Editors.Stubs.NewEntityStub)OrderModifierItem, sessionNumber, actionIndex);
			}
		}

		public override string ToString()
		{
			// Each stub is shown by its IEntity id when it has one, otherwise by its own ToString,
			// and as "null" when it is missing.
			return $"{GetType().Name}: Comment=\"{Comment}\", WriteoffOptions=\"{WriteoffOptions}\", Order=\"{(Order as IxteMex.Api.Data.Common.IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\", OrderItemProduct=\"{(OrderItemProduct as IxteMex.Api.Data.Common.IEntity)?.Id.ToString() ?? OrderItemProduct?.ToString() ?? "null"}\", OrderModifierItem=\"{(OrderModifierItem as IxteMex.Api.Data.Common.IEntity)?.Id.ToString() ?? OrderModifierItem?.ToString() ?? "null"}\"";
		}
	}
}
