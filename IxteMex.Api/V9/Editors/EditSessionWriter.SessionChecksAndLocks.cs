/*
 * Holds the validation and locking stages of the edit session writer, plus static guard helpers
 * that other code calls to reject bad input by throwing. The constructor binds the writer to one
 * edit session and creates a SessionContext for the user and allowed operations. That context is
 * the shared state: it collects used predefined ids, orders with added items, changed streets and
 * acquired locks. PreCheckEditSession, CheckEditSession and PostCheckEditSession each run a fixed
 * sequence of checks over the session actions and context. LockEntities locks every entity the
 * session touches in one request, and ExtractLocks hands the stored lock holders to the caller and
 * empties the context's list.
 */
extern alias IxteMexApiV9;
#pragma warning disable 618 // Disable Obsolete Info warning

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Delivery;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Data;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Licensing;
using IxteMex.Api.V9.Data;

namespace IxteMex.Api.V9.Editors
{
	/// <summary>
	/// EditSession writer implementation.
	/// </summary>
	internal sealed partial class EditSessionWriter: IDisposable
	{
		/// <summary>
		/// Flattens every per-item entry of every discount into order item ids and removes the ids
		/// of the order's items, children included. Whatever remains is reported in one exception.
		/// For example, discounts on items A and C against an order holding A and B report C.
		/// Except also removes repeats, so each missing id is listed once.
		/// </summary>
		public static void CheckCanAddCardLoyaltyDiscount( IBaseOrder order, IReadOnlyCollection<IxteMexApiV9::IxteMex.Api.Data.Orders.CardLoyaltyDiscount> discounts )
		{
			var missingOrderItemIds = discounts
				.SelectMany( d => d.Discounts )
				.Select( di => di.OrderItemId )
				.Except( order.Items.WithIncludedChildren().Select(oi => oi.Id) )
				.ToList();

			if( missingOrderItemIds.Any() )
				throw new ConstraintViolationException( "Order doesn't contain items with id: {0}.", string.Join( ",", missingOrderItemIds ) );
		}


		/// <summary>
		/// Throws when the BraratroCard51 service reports that it is disabled.
		/// </summary>
		public static void BraratroCardIsEnabled()
		{
			if( !ServiceFactory.Instance.BraratroCard51.IsEnabled )
			{
				throw new ConstraintViolationException( "braratroCard is not enabled. Check settings." );
			}
		}

		/// <summary>
		/// Checks that price fits for currency settings.
		/// </summary>
		/// <param name="price">Price</param>
		/// <param name="argumentName">Name of the parameter to validate.</param>
		private static void CheckPriceForCurrencySettings(decimal price, string argumentName)
		{
			// A price passes only when currency-specific rounding leaves it unchanged. Any nonzero
			// difference means the value has more precision than the currency settings allow.
			if (price - CurrencyHelper.CurrencySpecificMoneyRound(price, false) != 0)
				throw new ArgumentOutOfRangeException(argumentName, price, string.Format("Sum {0} doesn't fit for the currency settings.", price));
		}

		internal static void CheckCollectionDoesNotContainDefaultValues<T>(IEnumerable<T> collection, string collectionName)
		{
			// default(T) is null for reference types and Guid.Empty for Guid ids. Either value
			// makes the collection invalid.
			if (collection.Contains(default(T)))
				throw new ArgumentOutOfRangeException(string.Format("{0} collection cannot contain {1}", collectionName, default(T)));
		}

		internal static void CheckCollectionDoesNotContainDuplicates<T>(IEnumerable<T> collection, string collectionName)
		{
			// The HasDuplicates extension makes the decision; the message names only the
			// collection, not the repeated value.
			if (collection.HasDuplicates())
				throw new ArgumentOutOfRangeException(collectionName + " collection cannot contain duplicates");
		}

		internal static void CheckTablesAreNotDeleted(IEnumerable<ITable> tables, string operationName)
		{
			// Only the first deleted table is reported, by both its id and its number.
			var deletedTable = tables.FirstOrDefault(table => table.Deleted);
			if (deletedTable != null)
				throw new EntityUsingException(deletedTable.Id, string.Format("Table #{0} is deleted and can't be used for {1} action.", deletedTable.Num, operationName));
		}

		internal static void CheckSearchQuery(string query)
		{
			// Delegates to the shared string property precheck, using "query" as the property
			// name.
			PrecheckStringPropertyConstraints(query, "query", false, 200);
		}

		internal static void CheckChequeAdditionalInfo(ICashRegister cashRegister, IxteMexApiV9::IxteMex.Api.Data.Payments.ChequeAdditionalInfo info)
		{
			if (cashRegister == null)
				throw new ArgumentNullException("cashRegister");

			// A null info has nothing to print, so only the register itself is required.
			if (info == null)
				return;

			// Each filled-in field must be supported by the register: phone needs SMS, email needs
			// email sending, settlement place needs its own support. The first unsupported field
			// throws.
			if (!info.Phone.IsNullOrEmpty() && !cashRegister.IsSmsSendingSupported())
			{
				throw new ConstraintViolationException(string.Format("Cash register “{0}” #{1} doesn't support sms sending.",
					cashRegister.Name, cashRegister.Number));
			}

			if (!info.Email.IsNullOrEmpty() && !cashRegister.IsEmailSendingSupported())
			{
				throw new ConstraintViolationException(string.Format("Cash register “{0}” #{1} doesn't support email sending.",
					cashRegister.Name, cashRegister.Number));
			}

			if (!info.SettlementPlace.IsNullOrEmpty() && !cashRegister.IsSettlementPlaceSupported())
			{
				throw new ConstraintViolationException(string.Format("Cash register “{0}” #{1} doesn't support settlement place in a cheque.",
					cashRegister.Name, cashRegister.Number));
			}
		}

		internal static void CheckDeliveryCourierAssigned(IDeliveryOrderEntity order)
		{
			// Either an internal courier or an external courier service courier is enough. The
			// null-conditional makes missing external service data count as no courier.
			if (order.Delivery.Courier == null && order.Delivery.ExternalCourierServiceData?.Courier == null)
				throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) has no assigned courier. Assign a courier using {nameof(EditSession.ChangeDeliveryCourier)} " +
					$"or {nameof(IxteMexApiV9::IxteMex.Api.V9.IOperationServiceInternal.ChangeRideExternalCourier)} before sending delivery on the way.");
		}

		/// <summary>
		/// Checks over entities predefined ids.
		/// </summary>
		internal void CheckUniquePredefinedId()
		{
			// Nothing to verify when the session used no predefined ids.
			if (context.UsedPredefinedId.IsEmpty())
				return;

			// Checks in turn whether any used predefined id already belongs to a stored customer,
			// street or product. The first match found raises the duplicate exception for that id.
			var customers = Services.CommonEntities.GetCustomersByIds(context.UsedPredefinedId.Ids, true);
			if (customers.Any())
				context.UsedPredefinedId.ThrowExceptionPredefinedIdDuplicated(customers.First().Id);

			var streets = Services.CommonEntities.GetStreetsByIds(context.UsedPredefinedId.Ids);
			if (streets.Any())
				context.UsedPredefinedId.ThrowExceptionPredefinedIdDuplicated(streets.First().Id);

			var products = Services.ServerEntities.TryGetByIds<IProduct>(context.UsedPredefinedId.Ids);
			if (products.Any())
				context.UsedPredefinedId.ThrowExceptionPredefinedIdDuplicated(products.First().Id);

			// Then walks every front order so ids inside orders are checked too.
			Services.FrontEntities.GetAll<IBaseOrderEntity>().ForEach(CheckUniquePredefinedIdInOrder);
		}

		private void CheckAddingOrderItems()
		{
			// Runs the extension hook before adding items, once for each order that received new
			// elements in this session.
			foreach ( var changedOrderToAddedOrderItems in context.OrderToAddedElements )
			{
				try
				{
					var openedOrder = changedOrderToAddedOrderItems.Key;
					var orderItemIds = changedOrderToAddedOrderItems.Value;
					ServiceFactory.Instance.ApiExtensions.ActionOnBeforeAddOrderItem( openedOrder, orderItemIds, context.User, ServiceBackgroundRunner.SilentAction );
				}
				catch ( OperationCanceledException ex )
				{
					// Only cancellation from the hook is translated into an EntityUsingException
					// that carries the order id. Other exceptions pass through unchanged.
					throw new EntityUsingException( changedOrderToAddedOrderItems.Key.Id, $"Cannot add order items. {ex.Message}" );
				}
			}
		}


		/// <summary>
		/// Checks over predefined ids in the order.
		/// </summary>
		/// <param name="order">The order with PredefinedGuid to check for dublicates</param>
		private void CheckUniquePredefinedIdInOrder(IBaseOrder order)
		{
			// Checks the order id, then payment, combo and guest ids, the delivery id for delivery
			// orders, and each item. Product items add their choice binding entries. Compound
			// items add both components, the modifiers of each component and the common modifiers.
			context.UsedPredefinedId.CheckAndThrowExceptionIfNeed(order.Id);
			CheckContextPredefinedIdsDuplicated(order.Payments.Select(item => item.Id));
			CheckContextPredefinedIdsDuplicated(order.Combos.Select(item => item.Id));
			CheckContextPredefinedIdsDuplicated(order.Guests.Select(item => item.Id));

			var deliveryOrder = order as IDeliveryOrder;

			if (deliveryOrder != null)
			{
				context.UsedPredefinedId.CheckAndThrowExceptionIfNeed(deliveryOrder.Delivery.Id);
			}

			foreach (var orderItem in order.Items)
			{
				context.UsedPredefinedId.CheckAndThrowExceptionIfNeed(orderItem.Id);
				
				var product = orderItem as IProductOrderItem;
				if (product != null)
				{
					CheckContextPredefinedIdsDuplicated(product.ChoiceBindingEntries.Select(item => item.Id));
				}
				else
				{
					var compositeOrderItem = orderItem as ICompoundOrderItem;
					if (compositeOrderItem != null)
					{
						context.UsedPredefinedId.CheckAndThrowExceptionIfNeed(compositeOrderItem.PrimaryComponent.Id);
						CheckContextPredefinedIdsDuplicated(
							compositeOrderItem.PrimaryComponent.Modifiers.Select(item => item.Id));

						// The secondary component is optional, so its id and modifiers are checked
						// only when it exists.
						if (compositeOrderItem.SecondaryComponent != null)
						{
							context.UsedPredefinedId.CheckAndThrowExceptionIfNeed(compositeOrderItem.SecondaryComponent.Id);
							CheckContextPredefinedIdsDuplicated(
								compositeOrderItem.SecondaryComponent.Modifiers.Select(item => item.Id));
						}

						CheckContextPredefinedIdsDuplicated(
							compositeOrderItem.CommonModifiers.Select(item => item.Id));
					}
				}
			}
		}

		/// <summary>
		/// Check that PredefinedIds are not dublicates in the context.
		/// </summary>
		private void CheckContextPredefinedIdsDuplicated(IEnumerable<Guid> ids)
		{
			// Each id is passed to the context, which throws if it matches a used predefined id.
			foreach (var id in ids)
			{
				context.UsedPredefinedId.CheckAndThrowExceptionIfNeed(id);
			}
		}

		internal static void CheckPersonalSession(IUser user)
		{
			// Users flagged as plugin-only need no open personal session.
			if (!user.OnlyForPlugins && !ServiceFactory.Instance.Users.HasPersonalSession(user))
				throw new ConstraintViolationException("User “{0}” doesn't have open personal session.", user.Name);
		}

		internal static void CanPrintFiscalChequeBeforePaymentOrder(IBaseOrder order)
		{
			// Rejects the order when it is not set up for a fiscal cheque before payment.
			if (!order.NeedPrintFiscalChequeBeforePayment())
				throw new InvalidOperationException(
					$"Fiscal cheque before payment is not available for order {order.ToLogString()}. Use PayOrder to close the order with payment.");
		}

		internal static void CheckAddressStreetExist(Guid streetId, SessionContext context)
		{
			if (context == null)
				throw new ArgumentNullException(nameof(context));

			// An empty street id means no street reference, so there is nothing to check.
			if (streetId == Guid.Empty)
				return;

			var service = ServiceFactory.Instance.CommonEntities;
			var existedStreet = service.GetStreetsByIds( new List<Guid>{streetId} ).SingleOrDefault();
			var changedStreets = context.CachedEntities.ChangedStreets;

			// The street can exist in storage or be among the streets changed in this session.
			// SingleOrDefault throws if the cached list holds the same id twice.
			if (existedStreet == null && changedStreets.SingleOrDefault(street => street.Id == streetId) == null)
				throw new ConstraintViolationException("The street specified in the address with Id = {0} does not exist.", streetId);
		}

		internal static void CheckExcessIdentifierCodes( IDishOrderEntry orderItem, int newCodesCount )
		{
			// The limit applies only to dishes that are not sold by balance; a null codes list
			// counts as no codes yet. For example, with Amount 3 and 2 existing code groups, adding
			// 2 more codes gives 4 > 3 and is rejected.
			if( orderItem?.Dish is { UseBalanceForSell: false } &&
				( orderItem.Codes?.Count ?? 0 ) + newCodesCount > orderItem.Amount )
				throw new ConstraintViolationException( "Number of identifier codes must not exceed number of product units" );
		}

		internal static void CheckIdentifierCodesExist( IDishOrderEntry orderItem, IReadOnlyCollection<Guid> identifierCodeIds )
		{
			// A null codes list, or a null per-unit group, counts as empty. An item without codes
			// therefore reports every requested id as missing.
			var existingCodeIds = orderItem.Codes?.SelectMany( codesPerUnit => codesPerUnit ?? Array.Empty<OrderItemIdentifierCode>() )
										  .Select( code => code.Id )
										  .ToHashSetImplicit() ??
								  new HashSet<Guid>();

			// All missing ids are collected so they can be reported together.
			var missingIds = identifierCodeIds.Where( id => !existingCodeIds.Contains( id ) ).ToList();

			if( missingIds.Any() )
				throw new ConstraintViolationException( "Identifier code(s) not found in order item: " + string.Join( ", ", missingIds ) );
		}

		internal static void CheckIdentifierCodeRequiresVerification( IDishOrderEntryBuilder product, Guid identifierCodeId, string sourceKey )
		{
			// Flattens the per-unit code groups and finds the code with the given id.
			var code = product.Codes.SelectMany( codesPerUnit => codesPerUnit )
							  .FirstOrDefault( orderItemIdentifierCode => orderItemIdentifierCode.Id == identifierCodeId );

			//make possible to call verification for code that already verified. For easy plugin interaction
			if( code == null || ( code.Flags & Brarovo.CashServer.Services.Data.Orders.IdentifierCodeFlags.VerificationRequired ) != 0 ) return;

			// The handler whose SourceKey matches the caller must exist and carry the
			// RequiresVerification flag, or the request is rejected.
			var handler = code.Handlers?.FirstOrDefault( item => item.SourceKey == sourceKey );
			if( handler == null || ( handler.Flags & Brarovo.CashServer.Services.Data.Orders.IdentifierCodeHandlerFlags.RequiresVerification ) == 0 )
				throw new ConstraintViolationException( "Identifier code does not support verification" );
		}

		internal static void CheckNoDuplicateCodeIds( IReadOnlyCollection<IxteMexApiV9::IxteMex.Api.Data.Orders.OrderItemIdentifierCode> codes )
		{
			// HashSet.Add returns false for an id already seen, so the first repeat throws.
			var seenIds = new HashSet<Guid>();
			foreach( var code in codes )
			{
				if( !seenIds.Add( code.Id ) )
					throw new ConstraintViolationException( $"Duplicate IdentifierCode Id: {code.Id}" );
			}
		}

		/// <summary>
		/// Both user and session are required. The context starts empty and is filled as the
		/// session is processed.
		/// </summary>
		public EditSessionWriter(IUser user, EditSession editSession, LicensableOperations allowedOperations)
		{
			if (user == null)
				throw new ArgumentNullException(nameof(user));
			if (editSession == null)
				throw new ArgumentNullException(nameof(editSession));

			context = new SessionContext(user, allowedOperations);
			session = editSession;
		}

		public void PreCheckEditSession()
		{
			// An empty session is rejected before any action or permission checks run.
			if (session.Actions.Count == 0)
				throw new InvalidOperationException("Edit session is empty. At least one action must be executed in session to submit.");

			PreCheckActions();
			PreCheckActionsPermissions();
		}

		public void CheckEditSession()
		{
			CheckEntitiesStubs();
		}

		public void PostCheckEditSession()
		{
			CheckUniquePredefinedId();
			CheckMultipleOrdersOnTable();
			CheckOrdersHaveGuests();
			CheckCompoundItemsHavePrimaryComponents();
			CheckModifiers();
			CheckOrderItemsAvailability();
			CheckReserveWithOrdersConstraints();
			CheckOrdersTypes();
			CheckDeliveriesPropertyAndOrderTypes();
			CheckDeliveriesStatusAndTimeConstraints();
			CheckAddingOrderItems();
		}

		private ILockable[] GetLockableEntities()
		{
			// Collects the distinct entity ids that the actions declare as lockable.
			var lockableIds = session.Actions
				.SelectMany(action => action.GetLockableEntitiesIds())
				.Distinct()
				.ToList();

			// Ids of created or updated entities that the actions did not declare are looked up
			// with TryGet, and missing ones such as new entities are dropped. Declared ids use Get
			// and must exist. For example, created or updated {A, B, N} with declared {B} yields A
			// (N is absent) followed by B.
			return GetCreateOrUpdateEntitiesImpl()
				.Distinct()
				.Except(lockableIds)
				.Select(id => Services.FrontEntities.TryGet<IFrontEntity>(id))
				.Where(entity => entity != null)
				.Concat(lockableIds.Select(id => Services.FrontEntities.Get<IFrontEntity>(id)))
				.Cast<ILockable>()
				.ToArray();
		}

		/// <summary>
		/// All lockable entities are locked in one request. Nothing is locked when none are found.
		/// </summary>
		public void LockEntities(ILockedObjectsToken lockedObjectsToken)
		{
			if (lockedObjectsToken == null)
				throw new ArgumentNullException(nameof(lockedObjectsToken));

			var lockables = GetLockableEntities();
			if (lockables.Length == 0)
				return;

			var detailedLock = ServiceFactory.Instance.Locks.GetDetailedLock<ILockable>(lockedObjectsToken, lockables);
			// On failure the exception names the terminal holding the lock and, when known, the
			// locking user projected to the API type.
			if (!detailedLock.LockHolder.IsSuccessLock)
			{
				IxteMexApiV9::IxteMex.Api.Data.Security.IUser lockedUser = detailedLock.LockedUser != null ? new Projector().CreateFrom(detailedLock.LockedUser) : null;
				throw new EntityAlreadyInUseException("One or more objects used in edit session are already in use.", detailedLock.LockedTerminalName, lockedUser);
			}

			context.LocksOnEntities.Add(detailedLock.LockHolder);
		}

		public IReadOnlyCollection<ILockHolder> ExtractLocks()
		{
			// The list is copied before clearing, so the caller takes ownership of the locks. A
			// second call returns an empty collection.
			var locks = context.LocksOnEntities.ToList();
			context.LocksOnEntities.Clear();
			return locks;
		}
	}
}
