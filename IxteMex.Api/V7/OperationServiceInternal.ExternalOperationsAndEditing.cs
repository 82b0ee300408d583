extern alias IxteMexApiV7;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Search;
using Brarovo.Data;
using IxteMex.Api.Common;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Editors;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMex.Api.V7.Editors;
using IxteMex.Api.V7.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Localization;
using Brarovo.Framework.Common.Extensions;
using Brarovo.Framework.Common.Log;
using Brarovo.Framework.Common.Phone;

using ClientFields = IxteMexApiV7::IxteMex.Api.Data.Search.ClientFields;
using SearchCustomersType = Brarovo.CashServer.Services.Search.SearchCustomersType;
using SearchType = IxteMexApiV7::IxteMex.Api.Data.Search.SearchType;
using StreetFields = IxteMexApiV7::IxteMex.Api.Data.Search.StreetFields;
using IxteMex.Api.V7.Data;
using IxteMex.Api.V7.Data.Orders;

namespace IxteMex.Api.V7
{
    using IxteMexApiV7::IxteMex.Api;
    using IDeliveryOrder = Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder;
    internal sealed partial class OperationServiceInternal : 
        DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.DiscountCardsAndClients.cs
        private static ISelectiveDiscountItemSettings GetSelectiveDiscountItemSettings(IBaseOrderEntity order, [NotNull] IDiscountItem apiDiscountItem)
        {
            if (order == null) throw new ArgumentNullException(nameof(order));
            if (apiDiscountItem == null) throw new ArgumentNullException(nameof(apiDiscountItem));
            
            var discountType = apiDiscountItem.DiscountType;
            // SingleOrDefault throws if the order holds two discount items of the same type. Zero
            // matches is reported below as an argument error.
            var cashServerDiscountItem = order.Discounts.Items.SingleOrDefault(i => i.Type.Id == discountType.Id);
            if (cashServerDiscountItem == null)
                throw new ArgumentException(string.Format("Order №{0} ({1}) doesn't contain discount item of type “{2}” ({3})", 
                    order.Number, order.Id, discountType.Name, discountType.Id));

            var simpleDiscountItem = cashServerDiscountItem as Brarovo.CashServer.Services.Data.Discounts.ISimpleDiscountItem;
            // Returning null means the discount has no entry filter. Entries are listed only for a
            // simple discount item with applicable entry ids.
            if (simpleDiscountItem?.ApplicableEntryIds == null)
                return null;

            var projector = new Projector();
            // Products come from the top-level items only, while modifiers and components also
            // search included children. Each join keeps just the entries whose ids are keys of the
            // applicable set.
            var applicableItems = 
                from item in order.Items.OfType<IProductOrderItem>()
                join itemId in simpleDiscountItem.ApplicableEntryIds.Keys on item.Id equals itemId
                select projector.CreateFrom(item, order, projector.OrdersPrices[order], projector.OrdersDiscounts[order], projector.OrdersTaxes[order]);
            var applicableModifiers = 
                from item in order.Items.WithIncludedChildren().OfType<IChoiceBindingEntry>()
                join modifierId in simpleDiscountItem.ApplicableEntryIds.Keys on item.Id equals modifierId
                select projector.CreateFrom(item, order, projector.OrdersPrices[order], projector.OrdersDiscounts[order], projector.OrdersTaxes[order]);
            var applicableComponents = 
                from component in order.Items.WithIncludedChildren().OfType<ICompoundItemComponent>()
                join itemId in simpleDiscountItem.ApplicableEntryIds.Keys on component.Id equals itemId
                select projector.CreateFrom(component, order, projector.OrdersPrices[order], projector.OrdersDiscounts[order], projector.OrdersTaxes[order]);

            return new SelectiveDiscountItemSettings(applicableItems, applicableModifiers, applicableComponents);
        }
        
        private static ICustomerEntity TryGetClientByPhone(IUser user, string phone)
        {
            if (phone == null) throw new ArgumentNullException(nameof(phone));

            EditSessionWriter.CheckPermission(user, "search clients", Permission.CAN_ACCESS_GUEST);

            // The permission check runs before this, so even an empty or whitespace phone needs
            // guest access.
            if (phone.Trim() == string.Empty)
                return null;

            // If the phone cannot be normalized for the current culture, the raw string is
            // searched as typed.
            var normalizedPhone = PhoneUtils.TryNormalize(phone, Localizer.Culture.Name) ?? phone;

            // Only one query is allowed. SingleOrDefault throws if that search returns more than
            // one customer.
            return Services.Search.SearchCustomersByPhone(normalizedPhone, maxQueries: 1).SingleOrDefault();
        }
#endif

        private IDisposable RegisterExternalOperation(string serviceName, string operationName, Func<(byte[] request, string pluginName, int pluginModuleId, Guid localTerminalId), byte[]> operation)
        {
            return ServiceProviderFactory.ExternalOperations.Register(plugin.ModuleId, serviceName, operationName, operation, plugin.Name);
        }

#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.DiscountCardsAndClients.cs
        private byte[] CallExternalOperation(int pluginModuleId, string serviceName, string operationName, byte[] request, ITerminal terminal)
        {
            return ServiceProviderFactory.ExternalOperations.Call(
                pluginModuleId, serviceName, operationName, terminal, request, plugin.Name, plugin.ModuleId, Services.LocalDevices.LocalTerminal.Id,
                (moduleId, error) => new InvalideExternalOperationRequestException(moduleId, error));
        }

        private IReadOnlyList<(int pluginModuleId, string serviceName, string operationName)> GetExternalOperations()
        {
            return ServiceProviderFactory.ExternalOperations.GetOperationNames();
        }
#endif

        /// <summary>
        /// Creates a new edit session.
        /// </summary>
        /// <returns>The created edit session.</returns>
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.DiscountCardsAndClients.cs
        public IEditSession CreateEditSession()
        {
            // Interlocked gives each session a distinct number even when sessions are created from
            // several threads at once.
            return new EditSession(Interlocked.Increment(ref editSessionCounter));
        }
#endif

        /// <summary>
        /// Submits changes within edit session.
        /// </summary>
        /// <param name="user">User who initiated editing.</param>
        /// <param name="editSession">Edit session.</param>
        /// <returns>Submitted entities.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="user"/> — <c>null</c>.<br/>– or –<br/><paramref name="editSession"/> — <c>null</c>.</exception>
        internal ISubmittedEntities SubmitChanges(IUser user, IEditSession editSession)
        {
            if (user == null) throw new ArgumentNullException(nameof(user));
            if (editSession == null) throw new ArgumentNullException(nameof(editSession));

            var session = (EditSession) editSession;
            Log.Debug($"Submitting edit session #{session.Number} for plugin “{plugin.Name}” with {session.Actions.Count} actions: {session.Actions.Select(a => a.Description).Join(", ")}");
            // The full action list is built only when trace logging is on, because joining every
            // action may be costly.
            if (Log.Logger.IsEnabledFor(log4net.Core.Level.Trace))
            {
                Log.Trace("Edit session with actions:" + Environment.NewLine +
                    session.Actions.Select(a => a.ToString()).Join(Environment.NewLine));
            }
            // Checks run before, under and after the locks: pre-check, lock, check, write,
            // post-check, then auto changes. A database exception in any of them comes back as a
            // generic internal exception, and anything else is rethrown unchanged; either way
            // nothing is submitted.
            using (var editSessionWriter = new EditSessionWriter(user, session, plugin.AllowedOperations))
            {
                IDictionary<int, object> responses;
                try
                {
                    editSessionWriter.PreCheckEditSession();
                    editSessionWriter.LockEntities(lockedObjectsToken);
                    editSessionWriter.CheckEditSession();
                    responses = editSessionWriter.WriteChanges();

                    editSessionWriter.PostCheckEditSession();
                    editSessionWriter.ApplyAutoChanges();
                }
                catch (System.Data.DataException exception)
                {
                    Log.Debug($"Cancelled submitting edit session #{session.Number} for plugin “{plugin.Name}”: {exception}");
                    throw new IxteMexApiV7::IxteMex.Api.Exceptions.UnexpectedInternalException("An unexpected database exception occured.");
                }
                catch (Exception exception)
                {
                    Log.Debug($"Cancelled submitting edit session #{session.Number} for plugin “{plugin.Name}”: {exception}");
                    throw;
                }
                // Submit runs only after every check and write has passed. User events are
                // generated from the write responses and saved only after the submit.
                var submittedEntities = editSessionWriter.Submit();
                Log.DebugFormat("Submitted edit session #{0} for plugin “{1}”", session.Number, plugin.Name);

                editSessionWriter.GenerateUserEvents(responses);
                editSessionWriter.SaveUserEvents();

                // Only when continuous locks are kept: the writer's lock holders move into that
                // list, and their locked objects are put ahead of the current token, so the next
                // session can reuse locks already held.
                if (continuousLocks != null)
                {
                    var holders = editSessionWriter.ExtractLocks();
                    continuousLocks.AddRange(holders);
                    lockedObjectsToken =
                        holders
                            .Select(lockHolder => lockHolder.LockedObjects)
                            .ContinueWith(lockedObjectsToken)
                            .Concat();
                }

                return submittedEntities;
            }
        }

        private ReaderWriterLockSlimExtensions.ReadLock PreventDisposing()
        {
            // The read lock is taken before Disposed is checked, so disposal cannot finish between
            // the check and the caller's work. If the object is already disposed, the lock is
            // released before throwing.
            var readLock = disposingLock.GetReadLock();
            if (!Disposed)
                return readLock;

            readLock.Dispose();
            throw new ObjectDisposedException(string.Format("{0} ({1})", this.GetType().Name, extensionPoint));
        }

        private IReadOnlyCollection<ICustomerEntity> SearchCustomers(IUser user, string query, SearchType searchType, ClientFields fields)
        {
            EditSessionWriter.CheckPermission(user, "search clients", Permission.CAN_ACCESS_GUEST);
            EditSessionWriter.CheckSearchQuery(query);
            // OR-ing with All leaves All unchanged only when every set bit of fields belongs to a
            // defined flag, so an undefined bit is rejected here. For example, 0 passes this
            // check.
            if ((fields | ClientFields.All) != ClientFields.All)
                throw new ArgumentOutOfRangeException(nameof(fields), $@"""{(int)fields}"" is not valid value of enum {nameof(ClientFields)}");

            return Services.Search.SearchCustomers(query, searchType.FromApi(), fields.FromApi(), Services.Config.CashServerConfig.MaxSearchResults);
        }

        private IReadOnlyCollection<IStreetEntity> SearchStreets(string query, SearchType searchType, StreetFields fields, IReadOnlyCollection<ICity> cities)
        {
            EditSessionWriter.CheckSearchQuery(query);
            // Same flag check as for client fields: any bit outside StreetFields.All throws.
            if ((fields | StreetFields.All) != StreetFields.All)
                throw new ArgumentOutOfRangeException(nameof(fields), $@"""{(int)fields}"" is not valid value of enum {nameof(StreetFields)}");
            // Null means all cities. An empty list is rejected rather than read as "no cities".
            if (cities != null && cities.IsEmpty())
                throw new ArgumentException("Cities filter must be either null (search in all cities) or non-empty list (seach in specified cities).", nameof(cities));

            return Services.Search.SearchStreets(query, cities, searchType.FromApi(), fields.FromApi(), Services.Config.CashServerConfig.MaxSearchResults);
        }

        private static void CheckOrderCanBePermanentRemove(IBaseOrder order)
        {
            // An order cannot be removed if any item was printed and then deleted by a method
            // other than a non-writeoff one. Printed items with no deletion method do not block
            // removal here.
            if (order.Items.Any(i => i.PrintTime != null && i.DeletionMethod != null && i.DeletionMethod.DeletionMethodType != Brarovo.CashServer.Services.Data.DeletionMethodType.NonWriteoff))
                throw new IxteMexApiV7::IxteMex.Api.Exceptions.ConstraintViolationException("Cannot remove order with writeoff printed items.");
        }

        private void DeleteOrderAndHideItemsFromOlap(IUser user, IBaseOrderEntity order)
        {
            // Delivery orders have to go through the cancel path, which records a cancel cause.
            if (order is IDeliveryOrder)
                throw new IxteMexApiV7::IxteMex.Api.Exceptions.EntityUsingException(order.Id, "Delivery orders cannot be removed. Use “{0}” method to remove them.", nameof(CancelNewDeliveryAndHideItemsFromOlap));

            using (var writeLock = GetLockSilent(order))
            {
                // The lock is taken silently and checked explicitly. All the checks and the delete
                // run while it is held, so the order cannot change in between.
                CheckLock(writeLock);

                CheckOrderCanBeDeleted(order, user, false);
                CheckOrderCanBePermanentRemove(order);

                try
                {
                    Services.Orders.DeleteOrderWithoutEvents(order, writeLock.LockedObjects, user, PluginCallerDeterminator.Instance, null);
                }
                catch (Brarovo.CashServer.Services.Exceptions.DeleteOperationException exception)
                {
                    throw new IxteMexApiV7::IxteMex.Api.Exceptions.EntityUsingException(order.Id, "Can't delete order. " + exception.Message);
                }
            }
        }

        private void CancelNewDeliveryAndHideItemsFromOlap(IUser user, IDeliveryOrderEntity order, IDeliveryCancelCause cancelCause)
        {
            // An inactive cancel cause is rejected before any lock is taken.
            if (cancelCause.Deleted)
                throw new IxteMexApiV7::IxteMex.Api.Exceptions.CannotUseInactiveEntityException(cancelCause.Id, "DeliveryCancelCause");

            using (var writeLock = GetLockSilent(order))
            {
                CheckLock(writeLock);

                CheckDeliveryCanBeCanceled(order, user);

                CheckOrderCanBeDeleted(order, user, false);
                CheckOrderCanBePermanentRemove(order);

                // The cancellation time is the local server clock. Passing these parameters is
                // what makes the delete a delivery cancellation instead of a plain removal.
                var deliveryCancellationParams = new DeliveryCancellationParams(cancelCause, null, DateTime.Now);
                try
                {
                    Services.Orders.DeleteOrderWithoutEvents(order, writeLock.LockedObjects, user, PluginCallerDeterminator.Instance, deliveryCancellationParams);
                }
                catch (Brarovo.CashServer.Services.Exceptions.DeleteOperationException exception)
                {
                    throw new IxteMexApiV7::IxteMex.Api.Exceptions.EntityUsingException(order.Id, "Can't delete order. " + exception.Message);
                }
            }
        }
    }
}
