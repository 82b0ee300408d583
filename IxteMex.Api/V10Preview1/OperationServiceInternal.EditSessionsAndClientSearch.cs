/*
 * Implements the plugin-facing order, client, search and edit-session operations of this service.
 * Adding or removing a client runs under a lock on the order: it edits an order builder, keeps
 * card discounts and card price categories tied to the customer's id, and saves with the locked
 * objects. Submitting an edit session runs a fixed sequence on an EditSessionWriter: pre-check,
 * lock, check, write, post-check, auto changes, submit, then user events. Shared state spans
 * calls: editSessionCounter numbers sessions, and when continuousLocks is set, locks from each
 * submit are kept and folded into lockedObjectsToken for later submits. Search helpers check
 * permissions and query arguments before calling the search service.
 */
extern alias IxteMexApiV10Preview1;
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using log4net;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Search;
using IxteMexApiV10Preview1::IxteMex.Api.Editors;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV10Preview1::IxteMex.Api.UI;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Json;
using Brarovo.Framework.Common.JsonSerialization;
using Brarovo.Framework.Common.Log;
using Brarovo.Framework.Mobile.Configuration;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Api.V10Preview1.Data.Orders;
using IxteMex.Api.V10Preview1.Editors;
using IxteMex.Api.V10Preview1.Extensions;
using Brarovo.CashServer.Services.Logic;
using Brarovo.Data.Show;
using Brarovo.Framework.Common.IO;
using IxteMex.Api.V10Preview1.Data;
using SearchType = IxteMexApiV10Preview1::IxteMex.Api.Data.Search.SearchType;
using UnexpectedInternalException = IxteMexApiV10Preview1::IxteMex.Api.Exceptions.UnexpectedInternalException;
using IPaymentType = Brarovo.CashServer.Services.Data.IPaymentType;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		#region Client operations

		/// <summary>
		/// Returns the binding service's result, but the order is saved whatever that result is;
		/// deleted or blacklisted customers are rejected before any edit is made.
		/// </summary>
		private bool AddClientToOrder([NotNull] IUser user, [NotNull] IBaseOrderEntity order, [NotNull] ICustomer client)
		{
			// The lock is held until the using block ends, so the final Save still runs under it.
			using (var lockHolder = GetLockSilent(order))
			{
				CheckLock(lockHolder);

				if (client.IsDeleted)
					throw new EntityUsingException(client.Id, "Client is deleted.");
				if (client.InBlackList)
					throw new EntityUsingException(client.Id, "Client in blacklist.");

				var authData = Services.DataFactory.CreateAuthData(user);
				// The card is looked up only for a non-blank card number; if the lookup returns
				// something that is not this IDiscountCard type, the cast gives null and no card
				// handling runs.
				var discountCard = string.IsNullOrWhiteSpace(client.CardNumber) ? null : Services.Discounts.GetCardInfo(client.CardNumber) as Brarovo.CashServer.Services.Data.IDiscountCard;

				var editableOrder = order.CreateBuilder();
				EditSessionWriter.CheckBillCancelledWithoutConfirmation(order, user);

				// Card discounts and price categories are applied here only when the BraratroCard51
				// service is disabled.
				if (discountCard != null && !Services.BraratroCard51.IsEnabled)
				{
					// When a card has both a discount type and a price category, only the discount
					// is applied.
					if (discountCard.Type != null) // скидка
					{
						EditSessionWriter.CheckAddDiscountPermission(user);
						if (discountCard.Type == null)
							throw new EntityUsingException(discountCard.Id, "discountCard.Type is null.");
						// Both flags must be true; a card type that is a card but cannot be
						// applied by number is rejected.
						if (discountCard.Type.IsCard == false || discountCard.Type.CanApplyByCardNumber == false)
							throw new EntityUsingException(discountCard.Id, "discountCard.Type (Id = {0}, Name = {1}) cannot be applied by card number", discountCard.Type.Id, discountCard.Type.Name);
						EditSessionWriter.CheckDiscountIsActiveAndApplicable(discountCard.Type, order);
						// The discount item records client.Id, which is how RemoveOrderClient
						// later finds and removes it.
						EditSessionWriter.AddDiscountItem(editableOrder, discountCard.CreateDiscountItem(DiscountSource.Card, authData, client.Id));
					}
					else if (discountCard.PriceCategory != null) // ценовая категория
					{
						EditSessionWriter.CheckAssignPriceCategoryByCardPermission(user);
						// Reapplying the price category already on the builder is rejected rather
						// than treated as a no-op.
						if (editableOrder.AppliedPriceCategory != null && discountCard.PriceCategory == editableOrder.AppliedPriceCategory.PriceCategory)
							throw new EntityUsingException(discountCard.PriceCategory.Id, "Price category already assigned the order.");
						// client.Id is stored with the category so RemoveOrderClient can clear it
						// only when this customer removes the card.
						AssignPriceCategory(editableOrder, discountCard.PriceCategory, discountCard, null, client.Id);
					}
				}

				// Customers with discounts are deleted if required before the new customer is
				// bound, so the binding sees the cleaned-up order.
				EditSessionWriter.DeleteCustomersWithDiscountsIfRequired(editableOrder, authData);
				var result = Services.CustomerToOrderBinding.AddCustomerToOrder(editableOrder, client).Result;
				// The flag is read from the original order, not the builder.
				if (order.BillCancelledWithoutConfirmation)
				    Services.Orders.RecalculateConfirmedResultSums(editableOrder);
                editableOrder.ToBaseOrder().Save(lockHolder.LockedObjects);
				return result;
			}
		}

		/// <summary>
		/// Returns false and saves nothing when the binding service does not remove the customer;
		/// otherwise it also undoes the card discount and price category this customer brought,
		/// then saves and returns true.
		/// </summary>
		private bool RemoveOrderClient([NotNull] IUser user, [NotNull] IBaseOrderEntity order, [NotNull] ICustomer customer)
		{
			using (var lockHolder = GetLockSilent(order))
			{
				CheckLock(lockHolder);

				EditSessionWriter.CheckBillCancelledWithoutConfirmation(order, user);

				var editableOrder = order.CreateBuilder();
				if (!Services.CustomerToOrderBinding.RemoveCustomerFromOrder(editableOrder, customer).Result)
					return false;
				// Only the first card discount item matching the customer is removed.
				var cardDiscount = editableOrder.Discounts.Items.OfType<ICardDiscountItem>().FirstOrDefault(dc => dc.CustomerId.HasValue && dc.CustomerId == customer.Id);
				if (cardDiscount != null)
					Services.Discounts.RemoveOrderDiscountItem(editableOrder, cardDiscount, user);

				// The as-cast skips price categories not assigned through a discount card, so
				// those stay on the order.
				var appliedPriceCategory = editableOrder.AppliedPriceCategory as IPriceCategoryByDiscountCard;
				if (appliedPriceCategory != null && appliedPriceCategory.CustomerId.HasValue && appliedPriceCategory.CustomerId.Value == customer.Id)
				    Services.Orders.AssignPriceCategory(editableOrder, null); 

				if (order.BillCancelledWithoutConfirmation)
				    Services.Orders.RecalculateConfirmedResultSums(editableOrder);
				editableOrder.ToBaseOrder().Save(lockHolder.LockedObjects);
				
				return true;
			}
		}

		private void AddBraratroCardReferrerToOrder([NotNull] IBaseOrderEntity order, Guid referrerId)
		{
			// Without BraratroCard51 authorization data the method does nothing.
			if (order.BraratroCard51Info.AuthorizationData != null)
			{
				// The call is waited on synchronously; any exception it throws is caught here and
				// not passed on, so the caller gets no signal either way.
				try
				{
					Services.BraratroCard51.SetCustomerReferrer(order.BraratroCard51Info.AuthorizationData, referrerId).Wait();
				}
				catch (Exception)
				{
				}
			}
		}

        #endregion

        #region ExternalPaymentType

        /// <summary>
        /// The null check runs at once, but the filters are lazy: payment system names are compared
        /// case-sensitively and Payment.IsEnabled is evaluated only when the result is enumerated.
        /// </summary>
        private static IEnumerable<IPaymentType> GetActivePaymentTypes(string paymentSystemKey)
		{
			if (paymentSystemKey == null)
				throw new ArgumentNullException(nameof(paymentSystemKey));

			return Services.ServerEntities.GetAllNotDeleted<IExternalPaymentType>().Where(pt => pt.PaymentSystem != null && pt.PaymentSystem.Name.Equals(paymentSystemKey)).Where(pt => Services.Payment.IsEnabled(pt));
		}

		#endregion

		#region Selective discount

		/// <summary>
		/// Matches the API discount to the order's discount item by type id and projects the
		/// order's products, modifiers and components whose ids are keys of that item's
		/// ApplicableEntryIds.
		/// </summary>
		private static ISelectiveDiscountItemSettings GetSelectiveDiscountItemSettings([NotNull] IBaseOrderEntity order, [NotNull] IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IDiscountItem apiDiscountItem)
		{
			if (order == null) throw new ArgumentNullException(nameof(order));
			if (apiDiscountItem == null) throw new ArgumentNullException(nameof(apiDiscountItem));

			var apiDiscountType = apiDiscountItem.DiscountType;
			// SingleOrDefault throws if the order holds two discount items of the same type.
			var orderDiscountItem = order.Discounts.Items.SingleOrDefault(i => i.Type.Id == apiDiscountType.Id);
			if (orderDiscountItem == null)
				throw new ArgumentException($"Order №{order.Number} ({order.Id}) doesn't contain discount item of type “{apiDiscountType.Name}” ({apiDiscountType.Id})");

			var simpleDiscountItem = orderDiscountItem as ISimpleDiscountItem;
			// Null is returned for discount items that are not ISimpleDiscountItem or have no
			// ApplicableEntryIds.
			if (simpleDiscountItem?.ApplicableEntryIds == null)
				return null;

			// One projector serves all three queries; its price, discount and tax lookups are
			// indexed by the order.
			var projector = new Projector();

			// The join keeps only product items whose id is a key of ApplicableEntryIds.
			var items = order.Items.OfType<IProductOrderItem>().Join(
				simpleDiscountItem.ApplicableEntryIds.Keys,
				item => item.Id,
				itemId => itemId,
				(item, _) => projector.CreateFrom(item, order, projector.OrdersPrices[order], projector.OrdersDiscounts[order], projector.OrdersTaxes[order]));
			// Modifiers and components from every item's included children are projected first and
			// filtered by the projected id; these queries are lazy and run only when enumerated.
			var modifiers = order.Items
				.SelectMany(item => item.WithIncludedChildren().OfType<IChoiceBindingEntry>().Select(modifier => projector.CreateFrom(modifier, item.TryGetOrderItemSize(), order, projector.OrdersPrices[order], projector.OrdersDiscounts[order], projector.OrdersTaxes[order])))
				.Where(modifier => simpleDiscountItem.ApplicableEntryIds.ContainsKey(modifier.Id));
			var components = order.Items
				.SelectMany(item => item.WithIncludedChildren().OfType<ICompoundItemComponent>().Select(component => projector.CreateFrom(component, item.TryGetOrderItemSize(), order, projector.OrdersPrices[order], projector.OrdersDiscounts[order], projector.OrdersTaxes[order])))
				.Where(component => simpleDiscountItem.ApplicableEntryIds.ContainsKey(component.Id));
			return new SelectiveDiscountItemSettings(items, modifiers, components);
		}

		#endregion

		#region Search client

		/// <summary>
		/// The permission check comes before the blank test, so an unauthorized user is rejected
		/// even for a whitespace phone, which otherwise yields null.
		/// </summary>
		private static ICustomerEntity TryGetClientByPhone(IUser user, string phone)
		{
			if (phone == null) throw new ArgumentNullException(nameof(phone));

			EditSessionWriter.CheckPermission(user, "search clients", Permission.CAN_ACCESS_GUEST);

			if (phone.Trim() == string.Empty)
				return null;

			// The phone is normalized with the current culture name; if normalization fails the
			// raw input is searched. More than one match makes SingleOrDefault throw.
			var normalizedPhone = Brarovo.Framework.Common.Phone.PhoneUtils.TryNormalize(phone, Brarovo.Framework.Localization.Localizer.Culture.Name) ?? phone;
			return Services.Search.SearchCustomersByPhone(normalizedPhone).SingleOrDefault();
		}

		/// <summary>
		/// Unlike the phone lookup, a blank card number is passed on to the search as is; multiple
		/// matches throw.
		/// </summary>
		private static ICustomerEntity TryGetClientByCardNumber(IUser user, string cardNumber)
		{
			if (cardNumber == null) throw new ArgumentNullException(nameof(cardNumber));

			EditSessionWriter.CheckPermission(user, "search clients by card number", Permission.CAN_ACCESS_GUEST);

			return Services.Search.SearchCustomersByCardMatch(cardNumber).SingleOrDefault();
		}

		#endregion

		#region Inter-plugin communication

		/// <summary>
		/// Registers the operation under this plugin's module id and name; the returned handle is
		/// left to the caller.
		/// </summary>
		private IDisposable RegisterExternalOperation(string serviceName, string operationName, Func<(byte[] Request, string Issuer, int PluginModuleId, Guid TerminalId), byte[]> operation) => Common.ServiceProviderFactory.ExternalOperations.Register(plugin.ModuleId, serviceName, operationName, operation, plugin.Name);

		/// <summary>
		/// The call carries this plugin's name and module id and the local terminal id; the lambda
		/// builds the exception used for the plugin id and name it is given.
		/// </summary>
		private byte[] CallExternalOperation(int pluginModuleId, string serviceName, string operationName, byte[] request, ITerminal terminal) => Common.ServiceProviderFactory.ExternalOperations.Call(pluginModuleId, serviceName, operationName, terminal, request, plugin.Name, plugin.ModuleId, Services.LocalDevices.LocalTerminal.Id, (pid, name) => new IxteMexApiV10Preview1::IxteMex.Api.Exceptions.ExtensionPointRemotingException(pid, name));

		private IReadOnlyList<(int PluginModuleId, string Service, string Operation)> GetExternalOperations() => Common.ServiceProviderFactory.ExternalOperations.GetOperationNames();

		#endregion

		#region Submitting

		/// <summary>
		/// Fails when the main cash is not connected; Interlocked.Increment gives each session a
		/// distinct number even across threads.
		/// </summary>
		[NotNull]
		public IEditSession CreateEditSession()
		{
			Services.MainCash.CheckMainCashConnected();

			return new EditSession(Interlocked.Increment(ref editSessionCounter));
		}

		[NotNull]
		internal ISubmittedEntities SubmitChanges([NotNull] IUser user, [NotNull] IEditSession editSession)
		{
			if (user == null) throw new ArgumentNullException(nameof(user));
			if (editSession == null) throw new ArgumentNullException(nameof(editSession));

			Services.MainCash.CheckMainCashConnected();

			// A session not created as EditSession makes this cast throw InvalidCastException.
			var session = (EditSession)editSession;
			Log.Debug($"Submitting edit session #{session.Number} for plugin “{plugin.Name}” with {session.Actions.Count} actions: {session.Actions.Select(a => a.Description).Join(", ")}");
			// The trace text is built only when trace logging is enabled, sparing the join of
			// every action.
			if (Log.Logger.IsEnabledFor(log4net.Core.Level.Trace))
				Log.Trace("Edit session with actions:" + Environment.NewLine + session.Actions.Select(a => a.ToString()).Join(Environment.NewLine));
			using (var writer = new EditSessionWriter(user, session, plugin.AllowedOperations))
			{
				IDictionary<int, object> writtenEntities;

				try
				{
					// Pre-checks run before any entity is locked; CheckEditSession runs only after
					// LockEntities has taken the locks.
					writer.PreCheckEditSession();

					writer.LockEntities(lockedObjectsToken);

					writer.CheckEditSession();

					// write changes
					writtenEntities = writer.WriteChanges();

					writer.PostCheckEditSession();

					writer.ApplyAutoChanges();
				}
				catch (System.Data.DataException ex)
				{
					Log.Debug($"Cancelled submitting edit session #{session.Number} for plugin “{plugin.Name}”: {ex}");
					throw new UnexpectedInternalException("An unexpected database exception occured.");
				}
				catch (ConstraintViolationException ex)
				{
					// The reason is appended only when present; the exception is rethrown with
					// throw; so its stack trace is kept.
					var description = $"{ex.GetType()}: {ex.Message}" +
						(ex.Reason.HasValue ? $" Reason: {ex.Reason}" : string.Empty) +
						Environment.NewLine + ex.StackTrace;
					Log.Debug($"Cancelled submitting edit session #{session.Number} for plugin “{plugin.Name}”: {description}");
					throw;
				}
				catch (Exception ex)
				{
					Log.Debug($"Cancelled submitting edit session #{session.Number} for plugin “{plugin.Name}”: {ex}");
					throw;
				}

				// Submit and the event steps are outside the try, so failures there are not logged
				// as a cancelled submission.
				var submittedEntities = writer.Submit();
				Log.DebugFormat("Submitted edit session #{0} for plugin “{1}”", session.Number, plugin.Name);

				writer.GenerateUserEvents(writtenEntities);
				writer.SaveUserEvents();

				// With continuous locks enabled, the writer's locks are taken out of it and kept,
				// and their locked objects are combined with the previous lockedObjectsToken for
				// the next LockEntities call.
				if (continuousLocks != null)
				{
					var locks = writer.ExtractLocks();
					continuousLocks.AddRange(locks);
					lockedObjectsToken = locks.Select(lockHolder => lockHolder.LockedObjects).ContinueWith(lockedObjectsToken).Concat();
				}

				return submittedEntities;
			}
		}

		/// <summary>
		/// Returns a held read lock for the caller to dispose; if the object is already disposed,
		/// the lock is released first and ObjectDisposedException is thrown.
		/// </summary>
		private Brarovo.Framework.Common.ReaderWriterLockSlimExtensions.ReadLock PreventDisposing()
		{
			var guard = disposingLock.GetReadLock();
			if (!Disposed)
				return guard;

			guard.Dispose();
			throw new ObjectDisposedException($"{GetType().Name} ({extensionPoint})");
		}

		#endregion Submitting

		#region Search

		private IReadOnlyCollection<ICustomerEntity> SearchCustomers(IUser user, string query, SearchType searchType, ClientFields fields)
		{
			EditSessionWriter.CheckPermission(user, "search clients", Permission.CAN_ACCESS_GUEST);
			EditSessionWriter.CheckSearchQuery(query);

			// Only the low five bits are valid: fields = 5 gives 5 | 31 = 31 and passes, while 32
			// gives 63 and throws.
			if (((int)fields | 31) != 31)
				throw new ArgumentOutOfRangeException(nameof(fields), $"\"{(int)fields}\" is not valid value of enum {nameof(ClientFields)}");

			// Results are capped at the configured MaxSearchResults.
			return Services.Search.SearchCustomers(query, searchType.FromApi(), fields.FromApi(), Services.Config.CashServerConfig.MaxSearchResults, Brarovo.CashServer.Services.Search.SearchCustomersType.WithoutEvents);
		}

		private IReadOnlyCollection<IStreetEntity> SearchStreets(string query, SearchType searchType, StreetFields fields, IReadOnlyCollection<ICity> cities)
		{
			EditSessionWriter.CheckSearchQuery(query);

			// Only bits 1 and 2 are valid: fields = 4 gives 7, which is not 3, so it throws.
			if (((int)fields | 3) != 3)
				throw new ArgumentOutOfRangeException(nameof(fields), $"\"{(int)fields}\" is not valid value of enum {nameof(StreetFields)}");
			// A null cities list means all cities; an empty list is rejected instead of meaning no
			// cities.
			if (cities != null && cities.IsEmpty())
				throw new ArgumentException("Cities filter must be either null (search in all cities) or non-empty list (seach in specified cities).", nameof(cities));

			return Services.Search.SearchStreets(query, cities, searchType.FromApi(), fields.FromApi(), Services.Config.CashServerConfig.MaxSearchResults);
		}

		#endregion

		#region Local

		private static void CheckOrderCanBePermanentRemove(IBaseOrder order)
		{
			// Blocks removal only for items that were printed and deleted with a write-off method;
			// unprinted items and NonWriteoff deletions pass.
			if (order.Items.Any(i => i.PrintTime.HasValue && i.DeletionMethod != null && i.DeletionMethod.DeletionMethodType != DeletionMethodType.NonWriteoff))
				throw new ConstraintViolationException("Cannot remove order with writeoff printed items.");
		}

		#endregion
    }
}
