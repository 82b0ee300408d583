/*
 * Groups several plugin-facing operations of the service. It resolves which order entries a
 * selective discount covers and finds a customer by phone or card. It registers, calls and lists
 * external operations through ServiceProviderFactory.ExternalOperations on behalf of the current
 * plugin. It numbers new edit sessions and submits them through EditSessionWriter in a fixed
 * check, lock, write and submit sequence, optionally keeping the locks afterwards. It also
 * searches customers and streets, and deletes orders or cancels new deliveries under an entity
 * lock. Members share the plugin, editSessionCounter, lockedObjectsToken, continuousLocks and
 * disposingLock fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using log4net;
using Brarovo.Data;
using IxteMex.Api.Data.Search;
using Brarovo.Framework.Common.Phone;
using Brarovo.Framework.Localization;
using Article = IxteMex.Api.Data.Menu.Article;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Events;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Reservations;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Search;
using Brarovo.Data.Rms.Cash;
using IxteMex.Api.Attributes;
using IxteMex.Api.Attributes.JetBrains;
using IxteMex.Api.Common;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Editors;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10.Data;
using IxteMex.Api.V10.Data.Orders;
using IxteMex.Api.V10.Editors;
using IxteMex.Api.V10.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Framework.Common.Collections;
using IxteMex.Api.Data.Common;
using SearchType = IxteMex.Api.Data.Search.SearchType;
using UnexpectedInternalException = IxteMex.Api.Exceptions.UnexpectedInternalException;
using IDeliveryOrder = Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder;
using IDiscountItem = IxteMex.Api.Data.Orders.IDiscountItem;

namespace IxteMex.Api.V10
{
	[UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Returns null when the order's matching discount item is not an ISimpleDiscountItem or
		/// has no ApplicableEntryIds. Otherwise it returns settings built from three projected
		/// sequences: product items, modifiers and compound components whose Id is a key of
		/// ApplicableEntryIds.
		/// </summary>
		private static ISelectiveDiscountItemSettings GetSelectiveDiscountItemSettings(IBaseOrderEntity order,
			IDiscountItem apiDiscountItem)
		{
			if (order == null)
				throw new ArgumentNullException(nameof(order));
			if (apiDiscountItem == null)
				throw new ArgumentNullException(nameof(apiDiscountItem));

			var apiDiscountType = apiDiscountItem.DiscountType;
			// SingleOrDefault throws if two discount items share the type id, and yields null when
			// none match, which leads to the ArgumentException below.
			var discountItem = order.Discounts.Items.SingleOrDefault(i => i.Type.Id == apiDiscountType.Id);

			if (discountItem == null)
				throw new ArgumentException(String.Format("Order №{0} ({1}) doesn't contain discount item of type “{2}” ({3})",
					order.Number, order.Id, apiDiscountType.Name, apiDiscountType.Id));

			var simpleDiscountItem = discountItem as ISimpleDiscountItem;
			// The null-conditional covers both cases: a discount that is not a simple discount
			// item, and one without an entry filter.
			if (simpleDiscountItem?.ApplicableEntryIds == null)
				return null;

			var projector = new Projector();
			// The Join keeps only product items whose Id is among the keys; with keys {A, C} and
			// items A, B, C, only A and C are projected. These LINQ queries are deferred and share
			// one projector, so projection runs when the settings enumerate them.
			var itemList = order.Items.OfType<IProductOrderItem>()
				.Join(simpleDiscountItem.ApplicableEntryIds.Keys, item => item.Id, itemId => itemId, (item, itemId) =>
					projector.CreateFrom(item, order, projector.OrdersPrices[order],
						projector.OrdersDiscounts[order], projector.OrdersTaxes[order]));

			// Each modifier among every item's included children is projected with its parent
			// item's size first and filtered by Id afterwards, so non-matching modifiers are
			// projected too.
			var modifierListFromDishes = order.Items
						.SelectMany(item => item.WithIncludedChildren().OfType<IChoiceBindingEntry>()
							.Select(modifier => projector.CreateFrom(modifier, item.TryGetOrderItemSize(), order,
								projector.OrdersPrices[order],
								projector.OrdersDiscounts[order], projector.OrdersTaxes[order])))
						.Where(modifier => simpleDiscountItem.ApplicableEntryIds.ContainsKey(modifier.Id));

			// Compound components follow the same project-then-filter pattern as the modifiers
			// above.
			var componentList = order.Items
				.SelectMany(item => item.WithIncludedChildren()
				.OfType<ICompoundItemComponent>()
				.Select(component => projector.CreateFrom(component, item.TryGetOrderItemSize(), order,
					projector.OrdersPrices[order],
					projector.OrdersDiscounts[order], projector.OrdersTaxes[order])))
				.Where(component => simpleDiscountItem.ApplicableEntryIds.ContainsKey(component.Id));

			return new SelectiveDiscountItemSettings(itemList, modifierListFromDishes, componentList);
		}

		/// <summary>
		/// A blank or whitespace-only phone returns null, but only after the permission check has
		/// passed.
		/// </summary>
		private static ICustomerEntity TryGetClientByPhone(IUser user, string phone)
		{
			if (phone == null)
				throw new ArgumentNullException(nameof(phone));

			EditSessionWriter.CheckPermission(user, "search clients", Permission.CAN_ACCESS_GUEST);

			var trimmedTerm = phone.Trim();
			if (trimmedTerm == string.Empty)
				return null;

			// Normalization uses the current localizer culture and starts from the untrimmed
			// input; when it fails, the raw string is searched as given.
			var correctedPhone = PhoneUtils.TryNormalize(phone, Localizer.Culture.Name) ?? phone;

			// The search is limited to one result, so SingleOrDefault yields that customer or
			// null.
			return Services.Search.SearchCustomersByPhone(correctedPhone, 1).SingleOrDefault();
		}

		private static ICustomerEntity TryGetClientByCardNumber(IUser user, string cardNumber)
		{
			if (cardNumber == null)
				throw new ArgumentNullException(nameof(cardNumber));

			EditSessionWriter.CheckPermission(user, "search clients by card number", Permission.CAN_ACCESS_GUEST);

			// Unlike the phone lookup, no result limit of one is passed here, so SingleOrDefault
			// throws if the card matches several customers.
			return Services.Search.SearchCustomersByCardMatch(cardNumber, -1, null, Array.Empty<Guid>()).SingleOrDefault();
		}

		#region Plugin events

		/// <summary>
		/// The operation is registered under this plugin's module id and name. The handle returned
		/// by the registry is passed straight to the caller.
		/// </summary>
		private IDisposable RegisterExternalOperation(string serviceName, string operationName,
			Func<(byte[] request, string pluginName, int pluginModuleId, Guid terminalDeviceId), byte[]> operation)
		{
			return ServiceProviderFactory.ExternalOperations.Register(
				plugin.ModuleId,
				serviceName,
				operationName,
				operation,
				plugin.Name);
		}

		private byte[] CallExternalOperation(int pluginModuleId,
			string serviceName,
			string operationName,
			byte[] request,
			ITerminal terminal)
		{
			// The target is identified by its module id, service and operation name. The caller's
			// plugin name, module id and local terminal id are passed along, together with a
			// factory that builds ExtensionPointRemotingException from a port and plugin name.
			return ServiceProviderFactory.ExternalOperations.Call(
				pluginModuleId,
				serviceName,
				operationName,
				terminal,
				request,
				plugin.Name,
				plugin.ModuleId,
				Services.LocalDevices.LocalTerminal.Id,
				(port, pluginName) => new ExtensionPointRemotingException(port, pluginName));
		}

		private IReadOnlyList<(int pluginModuleId, string serviceName, string operationName)> GetExternalOperations()
		{
			return ServiceProviderFactory.ExternalOperations.GetOperationNames();
		}
		#endregion

		#region Low-level business methods

		public IEditSession CreateEditSession()
		{
			Services.MainCash.CheckMainCashConnected();

			// Interlocked.Increment gives concurrent callers distinct session numbers; the first
			// session gets the counter's initial value plus one.
			return new EditSession(Interlocked.Increment(ref editSessionCounter));
		}

		/// <summary>
		/// Start a submit stage of edit session to the server.
		/// </summary>
		internal ISubmittedEntities SubmitChanges(IUser user, IEditSession editSession)
		{
			if (user == null) throw new ArgumentNullException(nameof(user));
			if (editSession == null) throw new ArgumentNullException(nameof(editSession));

			Services.MainCash.CheckMainCashConnected();

			// The cast assumes the session came from CreateEditSession; any other IEditSession
			// implementation throws InvalidCastException.
			var editSessionImpl = (EditSession) editSession;

            Log.Debug($"Submitting edit session #{editSessionImpl.Number} for plugin “{plugin.Name}” with {editSessionImpl.Actions.Count} actions: " +
                      $"{editSessionImpl.Actions.Select(a => a.Description).Join(", ")}");

            // The guard avoids building the full multi-line action dump when trace logging is off.
            if (Log.Logger.IsTraceEnabled())
			    Log.Trace($"Edit session with actions:{Environment.NewLine}" +
				          $"{editSessionImpl.Actions.Select(a => a.ToString()).Join(Environment.NewLine)}");

			using (var writer = new EditSessionWriter(user, editSessionImpl, plugin.AllowedOperations)) {
				IDictionary<int, object> xmlReports;
				try
				{
					// The order of these steps matters: prechecks, then locks (extended by
					// lockedObjectsToken), validation under lock, the write, post-checks and
					// automatic changes.
					writer.PreCheckEditSession();   // this should be before any locks in this method to reduce deadlock chance
					writer.LockEntities(lockedObjectsToken);
					writer.CheckEditSession();

					// write changes to database
					xmlReports = writer.WriteChanges();
					writer.PostCheckEditSession();
					writer.ApplyAutoChanges();
				}
				catch (System.Data.DataException error)
				{
                    Log.Debug($"Cancelled submitting edit session #{editSessionImpl.Number} for plugin “{plugin.Name}”: {error}");
					throw new UnexpectedInternalException("An unexpected database exception occured.");
				}
				// ReSharper disable once RedundantCatchClause
				catch (ConstraintViolationException error)
				{
					// The log line adds Reason only when it has a value; the bare throw keeps the
					// original stack for the caller.
					var debugException = $"{error.GetType()}: {error.Message}"
						+ (error.Reason.HasValue ? $" Reason: {error.Reason}" : String.Empty) + Environment.NewLine + error.StackTrace;
                    Log.Debug($"Cancelled submitting edit session #{editSessionImpl.Number} for plugin “{plugin.Name}”: {debugException}");
					throw;
				}
				catch (Exception error)
				{
                    Log.Debug($"Cancelled submitting edit session #{editSessionImpl.Number} for plugin “{plugin.Name}”: {error}");
					throw;
				}

				// Submit runs outside the try, so its failures skip the cancellation log lines
				// above.
				ISubmittedEntities submittedEntities = writer.Submit();

                Log.DebugFormat("Submitted edit session #{0} for plugin “{1}”", editSessionImpl.Number, plugin.Name);

				writer.GenerateUserEvents(xmlReports);
		        writer.SaveUserEvents();

		        // With continuous locking enabled, the writer's locks are taken out of it so they
		        // outlive its disposal. Their locked objects are prepended to lockedObjectsToken,
		        // which the next LockEntities call receives.
		        if (continuousLocks != null)
		        {
			        var holders = writer.ExtractLocks();
			        continuousLocks.AddRange(holders);
			        lockedObjectsToken = LockedObjectsTokenExtensions.Concat(
				        holders.Select(lockHolder => lockHolder.LockedObjects).ContinueWith(lockedObjectsToken));
		        }
				return submittedEntities;
			}
		}

		/// <summary>
		/// On success, the caller owns the returned read lock and must dispose it. If the object is
		/// already disposed, the lock is released before the exception is thrown.
		/// </summary>
		private ReaderWriterLockSlimExtensions.ReadLock PreventDisposing()
		{
			var readLock = disposingLock.GetReadLock();
			if (Disposed) {
				readLock.Dispose();
				throw new ObjectDisposedException($"{GetType().Name} ({extensionPoint})");
			}

			return readLock;
		}

		/// <summary>
		/// Searches customers by query using specified <see cref="SearchType"/> and returns collection of found customers.
		/// If <paramref name="fields" /> is not default, then search will count only specified fields, otherwise any of the
		/// customer domain fields will be used.
		/// </summary>
		private IReadOnlyCollection<ICustomerEntity> SearchCustomers(IUser user, string query, SearchType searchType, ClientFields fields)
		{
			EditSessionWriter.CheckPermission(user, "search clients", Permission.CAN_ACCESS_GUEST);
			EditSessionWriter.CheckSearchQuery(query);

			// Only the low five flag bits are accepted. For example, 5 | 31 = 31 passes, while 32
			// | 31 = 63 throws; zero also passes.
			if (((int) fields | 31) != 31)
				throw new ArgumentOutOfRangeException(nameof(fields), $@"""{(int) fields}"" is not valid value of enum ClientFields");

			// Results are capped by the configured MaxSearchResults.
			return Services.Search.SearchCustomers(
				query,
				searchType.FromApi(),
				fields.FromApi(),
				Services.Config.CashServerConfig.MaxSearchResults,
				// V10 API doesn't provide functionality to search events
				SearchCustomersType.WithoutEvents
			);
		}

		private IReadOnlyCollection<IStreetEntity> SearchStreets(
			string query, SearchType searchType, StreetFields fields, IReadOnlyCollection<ICity> cities)
		{
			EditSessionWriter.CheckSearchQuery(query);

			// Only the two low bits are valid; values 0 to 3 pass.
			if (((int) fields | 3) != 3)
				throw new ArgumentOutOfRangeException(nameof(fields), $@"""{(int) fields}"" is not valid value of enum StreetFields");

			// A null filter means all cities, while an empty list is rejected rather than treated
			// as matching nothing.
			if (cities != null && cities.IsEmpty())
				throw new ArgumentException("Cities filter must be either null (search in all cities) or non-empty list (seach in specified cities).", nameof(cities));

			var searchedStreets = Services.Search.SearchStreets(
				query,
				cities,
				searchType.FromApi(),
				fields.FromApi(),
				Services.Config.CashServerConfig.MaxSearchResults);

			return searchedStreets;
		}

		#endregion

		private static void CheckOrderCanBePermanentRemove(IBaseOrder order)
		{
			// Items that were never printed, or that have no deletion method, do not block
			// removal; printed items deleted with a NonWriteoff method do not block it either.
			var hasOrderWriteoffPrintItems = order.Items.Any(i => i.PrintTime.HasValue && i.DeletionMethod != null && i.DeletionMethod.DeletionMethodType != DeletionMethodType.NonWriteoff);
			if (hasOrderWriteoffPrintItems)
				throw new ConstraintViolationException("Cannot remove order with writeoff printed items.");
		}

		/// <summary>
		/// Delete order and hide all items from OLAP.
		/// Delivery orders can't be removed using this method. Use <see cref="CancelNewDeliveryAndHideItemsFromOlap"/> method instead.
		/// </summary>
		/// <exception cref="IxteMex.Api.Exceptions.EntityUsingException">Order can't be removed because of active phantom reserve</exception>
		private void DeleteOrderAndHideItemsFromOlap(IUser user, IBaseOrderEntity order)
		{
			// Deliveries are rejected before any lock is taken.
			if (order is IDeliveryOrder)
				throw new EntityUsingException(order.Id,
					@"Delivery orders cannot be removed. Use “{0}” method to remove them.", nameof(CancelNewDeliveryAndHideItemsFromOlap));

			using (var lockHolder = GetLockSilent(order))
			{
				// Every check below runs while the order lock is held, so the order cannot change
				// between checking and deleting.
				CheckLock(lockHolder);

				// Both conditions must hold: a non-empty reserve id whose reserve no longer
				// resolves does not block deletion.
				if (order.ReserveId != Guid.Empty && order.TryGetReserve() != null)
					throw new EntityUsingException(order.Id,
						@"Order is binded to reserve and can't be deleted directly. Use “{0}” method to cancel reserve and delete order as atomic operation.", nameof(CancelReserve));

				CheckOrderCanBeDeleted(order, user, false);
				CheckOrderCanBePermanentRemove(order);
				try
				{
					Services.Orders.DeleteOrderWithoutEvents(order, lockHolder.LockedObjects, user, PluginCallerDeterminator.Instance, null);
				}
				catch (DeleteOperationException error)
				{
					// Delete failures reach callers as EntityUsingException carrying the service's
					// message.
					throw new EntityUsingException(order.Id, "Can't delete order. " + error.Message);
				}
			}
		}

		private void CancelNewDeliveryAndHideItemsFromOlap(IUser user, IDeliveryOrderEntity order, IDeliveryCancelCause cancelCause)
		{
			// An inactive cancel cause is rejected before locking the order.
			if (cancelCause.Deleted)
				throw new CannotUseInactiveEntityException(cancelCause.Id, "DeliveryCancelCause");

			using (var lockHolder = GetLockSilent(order))
			{
				CheckLock(lockHolder);
				CheckDeliveryCanBeCanceled(order, user);
				CheckOrderCanBeDeleted(order, user, false);
				CheckOrderCanBePermanentRemove(order);
				// The cancellation time is the local DateTime.Now, and no second cancellation
				// argument is passed.
				var cancellationParams = new DeliveryCancellationParams(cancelCause, null, DateTime.Now);
				try
				{
					Services.Orders.DeleteOrderWithoutEvents(order, lockHolder.LockedObjects, user, PluginCallerDeterminator.Instance, cancellationParams);
				}
				catch (DeleteOperationException error)
				{
					throw new EntityUsingException(order.Id, "Can't delete order. " + error.Message);
				}
			}
		}
	}
}
