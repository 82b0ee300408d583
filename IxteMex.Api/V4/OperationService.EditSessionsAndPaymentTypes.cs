/*
 * Handles plugin edit sessions for the operation service: it hands out numbered sessions and
 * submits them through an EditSessionWriter in a fixed sequence of checks, locking and writing. It
 * also holds helpers that remove a customer from an order, find the enabled external payment types
 * for a processor, and project an order's selective discount entries into API products and
 * modifiers. PreventDisposing guards work against the service being disposed mid-call by holding a
 * read lock from disposingLock.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Api.V4.Data.Orders;
using IxteMexApiV4::IxteMex.Api.V4.Data.Orders;
using IxteMex.Api.V4.Editors;
using IxteMexApiV4::IxteMex.Api.V4.Editors;
using IxteMexApiV4::IxteMex.Api.V4.Exceptions;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using JetBrains.Annotations;
using ICardDiscountItem = Brarovo.CashServer.Services.Data.Discounts.ICardDiscountItem;
using ISimpleDiscountItem = Brarovo.CashServer.Services.Data.Discounts.ISimpleDiscountItem;

namespace IxteMex.Api.V4
{
    using IOperationService = IxteMexApiV4::IxteMex.Api.V4.IOperationService;
    /// <summary>
    /// Provides operations interface to a plugin.
    /// </summary>
    /// <remarks>
    /// <note type="important">
    /// It's intended only for plugins usage.
    /// </note>
    /// </remarks>
    internal sealed partial class OperationService : MarshalByRefObject, IOperationService, IDisposable
    {
        /// <summary>
        /// Locks the order, detaches the customer through the binding service, then drops the card
        /// discount and the discount-card price category tied to that customer before saving under
        /// the same lock. Returns false, without saving, when the binding service reports the
        /// customer was not removed.
        /// </summary>
        static bool RemoveOrderClient([NotNull] IUser user, [NotNull] IBaseOrderEntity order, [NotNull] ICustomer client)
        {
            using (var lockHolder = order.GetNewLockSilent())
            {
                // A failed lock throws instead of editing an order that is held elsewhere.
                if (!lockHolder.IsSuccessLock)
                {
                    throw new EntityAlreadyInUseException("One or more objects used in edit session are already in use.");
                }

                var ordersBuilder = order.CreateBuilder();
                if (!Services.CustomerToOrderBinding.RemoveCustomerFromOrder(ordersBuilder, client).Result)
                {
                    return false;
                }
                // Only the first card discount whose CustomerId matches is removed; card discounts
                // with no customer are skipped.
                var cardDiscount = ordersBuilder.Discounts.Items.OfType<ICardDiscountItem>().FirstOrDefault(dc => dc.CustomerId != null && dc.CustomerId.Value == client.Id);
                if (cardDiscount != null)
                {
                    Services.Discounts.RemoveOrderDiscountItem(ordersBuilder, cardDiscount, user);
                }
                if (ordersBuilder.AppliedPriceCategory != null)
                {
                    // The category is reset only when it came from this customer's card; any other
                    // applied category stays.
                    var category = ordersBuilder.AppliedPriceCategory as IPriceCategoryByDiscountCard;
                    if (category != null && category.CustomerId == client.Id)
                    {
                        Services.Orders.AssignPriceCategory(ordersBuilder, null);
                    }
                }

                // Saving happens inside the using block, so the lock is still held while
                // LockedObjects are written.
                ordersBuilder.ToBaseOrder().Save(lockHolder.LockedObjects);
                return true;   
            }
        }

        /// <summary>
        /// Keeps not-deleted external payment types whose payment system name equals
        /// processor.PaymentSystemKey, skipping types with no payment system, and then keeps those
        /// the payment service reports enabled. The Where filters run when the result is
        /// enumerated, not on this call.
        /// </summary>
        [NotNull, ItemNotNull]
        private static IEnumerable<IPaymentType> GetActivePaymentTypes([NotNull] IExternalPaymentProcessor processor)
        {
            if (processor == null)
            {
                throw new ArgumentNullException("processor");
            }

            return
                Services.ServerEntities.GetAllNotDeleted<IExternalPaymentType>()
                .Where(pt => pt.PaymentSystem != null && pt.PaymentSystem.Name.Equals(processor.PaymentSystemKey))
                .Where(pt => Services.Payment.IsEnabled(pt, false));
        }

        /// <summary>
        /// Finds the order's discount item of the same type as the API item and returns its
        /// applicable entries as API objects. It returns null when that item is not an
        /// ISimpleDiscountItem or has no ApplicableEntryIds, and throws ArgumentException when the
        /// order has no such item. SingleOrDefault throws if two items share the type.
        /// </summary>
        [CanBeNull]
        private static ISelectiveDiscountItemSettings GetSelectiveDiscountItemSettings([NotNull] IBaseOrderEntity order, [NotNull] IDiscountItem apiDiscountItem)
        {
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }
            if (apiDiscountItem == null)
            {
                throw new ArgumentNullException("apiDiscountItem");
            }

            var apiDiscountType = apiDiscountItem.DiscountType;

            var existingDiscountItem = order.Discounts.Items.SingleOrDefault(i => i.Type.Id == apiDiscountType.Id);
            if (existingDiscountItem == null)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, "Order №{0} ({1}) doesn't contain discount item of type “{2}” ({3})", order.Number, order.Id, apiDiscountType.Name, apiDiscountType.Id));
            }

            var existingSelectiveDiscountItem = existingDiscountItem as ISimpleDiscountItem;
            if (existingSelectiveDiscountItem == null || existingSelectiveDiscountItem.ApplicableEntryIds == null)
            {
                return null;
            }

            // Products are keyed by their own Id; ToDictionary throws on a duplicate Id. Each
            // modifier is keyed by its own Id and paired with its owning product, so its parent
            // can be projected too.
            var existingProducts = order.Items.ToDictionary(item => item.Id);
            var existingModifiers =
                order.Items.OfType<IProductOrderItem>().SelectMany(product => product.ChoiceBindingEntries.Select(modifier => Tuples.Pair(modifier, product)))
                .ToDictionary(pair => pair.First.Id);

            // The same cache is passed to every projection below.
            var cache = new Dictionary<Guid, IxteMex.Api.Data.Entity>();

            var convertedOrder = V4.Data.Projector.CreateFrom(order, cache);

            // Each ApplicableEntryIds key is looked up among products here and among modifiers
            // below; keys found in neither are dropped. Both queries are lazy and run when
            // enumerated.
            var orderedProducts =
                from orderItemId in existingSelectiveDiscountItem.ApplicableEntryIds.Keys
                let existingProduct = existingProducts.GetOrDefault(orderItemId)
                where existingProduct != null
                select V4.Data.Projector.CreateFrom(existingProduct, cache, convertedOrder, order);

            // Example: a key K naming a modifier on product P yields the pair (modifier K, P); P
            // is projected under the converted order, then K is projected with that projected P as
            // its parent.
            var orderedModifiers =
                from orderEntryId in existingSelectiveDiscountItem.ApplicableEntryIds.Keys
                let existingModifier = existingModifiers.GetOrDefault(orderEntryId, null)
                where existingModifier.HasValue
                let x = existingModifier.Value
                select V4.Data.Projector.CreateFrom(x.First, cache, V4.Data.Projector.CreateFrom(x.Second, cache, convertedOrder, order), order);

            return new SelectiveDiscountItemSettings(orderedProducts, orderedModifiers);
        }

        static readonly ILog Log = LogFactory.Instance.GetLogger<OperationService>();

        #region IOperationService Members

        /// <summary>
        /// Starts new editing session.
        /// </summary>
        /// <returns>New editing session</returns>
        public IEditSession CreateEditSession()
        {
            // Interlocked.Increment gives each session a distinct number even under concurrent
            // calls.
            return new EditSession(Interlocked.Increment(ref editSessionCounter));
        }

        /// <summary>
        /// Submits the workspace to the server
        /// </summary>
        /// <param name="user">User submitting the session</param>
        /// <param name="editSession">The session to submit</param>
        /// <returns>
        /// A result of submitting edit session
        /// </returns>
        /// <exception cref="ArgumentException">
        /// <para><paramref name="user"/> is <see langword="null"/>.</para>-or- 
        /// <para><paramref name="editSession"/> is <see langword="null"/>.</para>
        /// </exception>
        internal ISubmittedEntities SubmitChanges(IUser user, IEditSession editSession)
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }
            if (editSession == null)
            {
                throw new ArgumentNullException("editSession");
            }
            // The cast throws InvalidCastException for a session that is not an EditSession.
            var session = (EditSession) editSession;
            Log.DebugFormat(CultureInfo.CurrentCulture, "Submitting edit session #{0} for plugin “{1}” with {2} actions: {3}", session.Number, pluginName, session.Actions.Count, session.Actions.Select(a => a.GetType().Name).Join(", "));
            // The stages run in order: a pre-check, then locking, a check of the locked state, the
            // write, and a post-check. Any exception is logged as a cancellation and rethrown, and
            // the writer is disposed either way.
            using (var writer = new EditSessionWriter(user, session, allowedOperations, lockedObjectsToken))
            {
                try
                {
                    writer.PreCheckEditSession();
                    writer.LockEntities();
                    writer.CheckEditSession();
                    writer.WriteChanges();
                    writer.PostCheckEditSession();
                }
                catch (Exception e)
                {
                    Log.DebugFormat(CultureInfo.CurrentCulture, "Cancelled submitting edit session #{0} for plugin “{1}”: {2}", session.Number, pluginName, e);
                    throw;
                }
                // Submit runs only after every stage succeeded, and it sits outside the try, so a
                // failure here is not logged as cancelled.
                var submittedEntities = writer.Submit();
                Log.DebugFormat(CultureInfo.CurrentCulture, "Submitted edit session #{0} for plugin “{1}”", session.Number, pluginName);
                return submittedEntities;
            }
        }

        #endregion

        /// <summary>
        /// Returns a held read lock while the service is not disposed; the caller disposes it when
        /// its work ends. Once disposed, the lock is released first and ObjectDisposedException is
        /// thrown, naming the type and extensionPoint.
        /// </summary>
        ReaderWriterLockSlimExtensions.ReadLock PreventDisposing()
        {
            var lockHolder = disposingLock.GetReadLock();
            if (!disposed)
            {
                return lockHolder;
            }
            lockHolder.Dispose();
            throw new ObjectDisposedException(string.Format(CultureInfo.CurrentCulture, "{0} ({1})", GetType().Name, extensionPoint));
        }
    }
}
