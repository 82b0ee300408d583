extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using JetBrains.Annotations;
using log4net.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Api.Common;
using IxteMexApiV9::IxteMex.Api.Data.Search;
using IxteMexApiV9::IxteMex.Api.Editors;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9.Data;
using IxteMex.Api.V9.Data.Orders;
using IxteMex.Api.V9.Editors;
using IxteMex.Api.V9.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Framework.Common.Phone;
using Brarovo.Framework.Localization;
using IApiDiscountItem = IxteMexApiV9::IxteMex.Api.Data.Orders.IDiscountItem;
using IOrderProductItem = IxteMexApiV9::IxteMex.Api.Data.Orders.IOrderProductItem;
using ISelectiveDiscountItemSettings = IxteMexApiV9::IxteMex.Api.Data.Orders.ISelectiveDiscountItemSettings;
using SearchCustomersType = Brarovo.CashServer.Services.Search.SearchCustomersType;
using IxteMexApiV9::IxteMex.Api.V9;


namespace IxteMex.Api.V9 {
	using IxteMexApiV9::IxteMex.Api;

	/// <summary>
	/// См. <see cref="IOperationServiceInternal"/>.
	/// </summary>
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
#if REPEAT_OF_OperationServiceInternal_AddClientToOrder // a repeat: OperationServiceInternal.AddClientToOrder is built in OperationServiceInternal.DiscountCardsAndClients.cs
		/// <summary>
		/// Добавляет к заказу клиента.
		/// </summary>
		/// <param name="user">Пользователь, добавляющий клиента.</param>
		/// <param name="order">Заказ, куда добавляется клиент.</param>
		/// <param name="client">Клиент, которого добавляют.</param>
		/// <returns>Результат добавления.</returns>
		private bool AddClientToOrder(IUser user, IBaseOrderEntity order, ICustomer client) {
			using(var lockHolder = GetLockSilent(order)) {
				CheckLock(lockHolder);
				if(client.IsDeleted) {
					throw new EntityUsingException(client.Id, "Client is deleted.");
				}
				if(client.InBlackList) {
					throw new EntityUsingException(client.Id, "Client in blacklist.");
				}
				var authData = Services.DataFactory.CreateAuthData(user);
				var discountCard = client.CardNumber.IsNotBlank() ? Services.Discounts.GetCardInfo(client.CardNumber) as IDiscountCard : null;
				var orderBuilder = order.CreateBuilder();
				EditSessionWriter.CheckBillCancelledWithoutConfirmation(order, user);
				// When BraratroCard51 is enabled, card discounts and price categories are not
				// applied here at all; the guest is still bound to the order.
				if(discountCard != null && !Services.BraratroCard51.IsEnabled) {
					if(discountCard.Type != null) {
						EditSessionWriter.CheckAddDiscountPermission(user);
						if(discountCard.Type == null) {
							throw new EntityUsingException(discountCard.Id, "discountCard.Type is null.");
						}
						if(!discountCard.Type.IsCard || !discountCard.Type.CanApplyByCardNumber) {
							throw new EntityUsingException(discountCard.Id, "discountCard.Type (Id = {0}, Name = {1}) cannot be applied by card number", discountCard.Type.Id, discountCard.Type.Name);
						}
						EditSessionWriter.CheckDiscountIsActiveAndApplicable(discountCard.Type, order);
						EditSessionWriter.AddDiscountItem(orderBuilder, discountCard.CreateDiscountItem(DiscountSource.Undefined, authData, client.Id));
					} else if(discountCard.PriceCategory != null) {
						EditSessionWriter.CheckAssignPriceCategoryByCardPermission(user);
						// Assigning the same price category twice is an error, not a no-op.
						if(orderBuilder.AppliedPriceCategory != null && discountCard.PriceCategory == orderBuilder.AppliedPriceCategory.PriceCategory) {
							throw new EntityUsingException(discountCard.PriceCategory.Id, "Price category already assigned the order.");
						}
						AssignPriceCategory(orderBuilder, discountCard.PriceCategory, discountCard, null, client.Id);
					}
				}
				IBaseOrder updatedOrder = null;
				// Existing customers with discounts are cleared before binding the new guest.
				EditSessionWriter.DeleteCustomersWithDiscountsIfRequired(orderBuilder, authData);
				var isClientAdded = Services.CustomerToOrderBinding.AddCustomerToOrder(orderBuilder, client).Result;
				// Orders whose bill was cancelled without confirmation need their confirmed result
				// sums recalculated after the guest change.
				if(order.BillCancelledWithoutConfirmation) {
					Services.Orders.RecalculateConfirmedResultSums(orderBuilder);
				}
				updatedOrder = orderBuilder.ToBaseOrder();
				// Save receives the objects held by this lock, so the write happens while the
				// order is still locked.
				updatedOrder.Save(lockHolder.LockedObjects);
				return isClientAdded;
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_RemoveOrderClient // a repeat: OperationServiceInternal.RemoveOrderClient is built in OperationServiceInternal.DiscountCardsAndClients.cs
		/// <summary>
		/// Удаляет клиента из заказа.
		/// </summary>
		/// <param name="user">Пользователь, удаляющий клиента.</param>
		/// <param name="order">Заказ, у которого удаляется клиент.</param>
		/// <param name="customer">Клиент, которого удаляют.</param>
		/// <returns>Результат удаления.</returns>
		private bool RemoveOrderClient(IUser user, IBaseOrderEntity order, ICustomer customer) {
			using(var lockHolder = GetLockSilent(order)) {
				CheckLock(lockHolder);
				EditSessionWriter.CheckBillCancelledWithoutConfirmation(order, user);
				var orderBuilder = order.CreateBuilder();
				// If the guest was not on the order, nothing is changed or saved.
				if(!Services.CustomerToOrderBinding.RemoveCustomerFromOrder(orderBuilder, customer).Result) {
					return false;
				}
				// Only the first card discount bound to this guest is removed.
				var cardDiscountItem = orderBuilder.Discounts.Items
					.OfType<ICardDiscountItem>()
					.FirstOrDefault(dc => dc.CustomerId.HasValue && dc.CustomerId == customer.Id);
				if(cardDiscountItem != null) {
					Services.Discounts.RemoveOrderDiscountItem(orderBuilder, cardDiscountItem, user);
				}
				// The price category is cleared only when it came from this guest's discount card.
				if(orderBuilder.AppliedPriceCategory is IPriceCategoryByDiscountCard priceCategoryByDiscountCard && priceCategoryByDiscountCard.CustomerId == customer.Id) {
					Services.Orders.AssignPriceCategory(orderBuilder, (IAppliedPriceCategory)null);
				}
				if(order.BillCancelledWithoutConfirmation) {
					Services.Orders.RecalculateConfirmedResultSums(orderBuilder);
				}
				orderBuilder.ToBaseOrder().Save(lockHolder.LockedObjects);
				return true;
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_AddBraratroCardReferrerToOrder // a repeat: OperationServiceInternal.AddBraratroCardReferrerToOrder is built in OperationServiceInternal.DiscountCardsAndClients.cs
		/// <summary>
		/// Добавляет в заказ пригласившего braratroCard-клиента.
		/// </summary>
		private void AddBraratroCardReferrerToOrder(IBaseOrderEntity order, Guid referrerId) {
			// Without authorization data no referrer is sent; any failure of the call is ignored,
			// so the caller is never told whether the referrer was set.
			if(order.BraratroCard51Info.AuthorizationData != null) {
				try {
					Services.BraratroCard51.SetCustomerReferrer(order.BraratroCard51Info.AuthorizationData, referrerId)
						.Wait();
				} catch(Exception) {
				}
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_GetActivePaymentTypes // a repeat: OperationServiceInternal.GetActivePaymentTypes is built in OperationServiceInternal.DiscountCardsAndClients.cs
		/// <summary>
		/// Возвращает все внешние типы оплаты, которые активны.
		/// </summary>
		/// <param name="paymentSystemKey">Ключ системы внешней оплаты.</param>
		/// <returns>Список типов оплаты.</returns>
		[NotNull]
		private static IEnumerable<IPaymentType> GetActivePaymentTypes([NotNull] string paymentSystemKey) {
			if(paymentSystemKey == null) {
				throw new ArgumentNullException("paymentSystemKey");
			}
			// A type matches only when it has a payment system whose name equals the key exactly
			// and case-sensitively. The result is a lazy query that is evaluated when enumerated.
			return Services.ServerEntities
				.GetAllNotDeleted<IExternalPaymentType>()
				.Where(pt => pt.PaymentSystem != null && pt.PaymentSystem.Name.Equals(paymentSystemKey))
				.Where(pt => Services.Payment.IsEnabled(pt, false));
		}
#endif

		private static ISelectiveDiscountItemSettings GetSelectiveDiscountItemSettings([NotNull] IBaseOrderEntity order, [NotNull] IApiDiscountItem apiDiscountItem) {
			if (order == null) {
				throw new ArgumentNullException("order");
			}
			if(apiDiscountItem == null) {
				throw new ArgumentNullException("apiDiscountItem");
			}
			var apiDiscountType = apiDiscountItem.DiscountType;
			// SingleOrDefault throws if the order holds more than one discount item of the same
			// type.
			var discountItem = order.Discounts.Items.SingleOrDefault(i => i.Type.Id == apiDiscountType.Id);
			if(discountItem == null) {
				throw new ArgumentException($"Order №{order.Number} ({order.Id}) doesn't contain discount item of type “{apiDiscountType.Name}” ({apiDiscountType.Id})");
			}
			var simpleDiscountItem = discountItem as ISimpleDiscountItem;
			// Null means the discount is not selective: it is not a simple item, or it has no list
			// of applicable entries.
			if(simpleDiscountItem?.ApplicableEntryIds == null) {
				return null;
			}
			// The items, modifiers and components sequences are lazy and share this projector;
			// each one is evaluated when it is enumerated.
			var projector = new Projector();
			var items = order.Items.OfType<IProductOrderItem>()
				.Join(simpleDiscountItem.ApplicableEntryIds.Keys, item => item.Id, itemId => itemId, (item, itemId) => projector.CreateFrom(item, order, projector.OrdersPrices[order], projector.OrdersDiscounts[order], projector.OrdersTaxes[order]));
			var modifiers = order.Items
				.SelectMany(item => item.WithIncludedChildren().OfType<IChoiceBindingEntry>()
					.Select(modifier => projector.CreateFrom(modifier, item.TryGetOrderItemSize(),
						order, projector.OrdersPrices[order], projector.OrdersDiscounts[order], projector.OrdersTaxes[order])))
				.Where(modifier => simpleDiscountItem.ApplicableEntryIds.ContainsKey(modifier.Id));
			var components = order.Items
				.SelectMany(item => item.WithIncludedChildren().OfType<ICompoundItemComponent>()
					.Select(component => projector.CreateFrom(component, item.TryGetOrderItemSize(),
						order, projector.OrdersPrices[order], projector.OrdersDiscounts[order], projector.OrdersTaxes[order])))
				.Where(component => simpleDiscountItem.ApplicableEntryIds.ContainsKey(component.Id));
			return new SelectiveDiscountItemSettings(items, modifiers, components);
		}

		/// <summary>
		/// <para>Возвращает клиента с указанным телефонным номером или null, если клиента с таким телефоном нет.</para> 
		/// </summary>
		/// <param name="user">Пользователь, вызвавший метод.</param>
		/// <param name="phone">Телефонный номер клиента в строковом представлении.</param>
		[CanBeNull]
		private static ICustomerEntity TryGetClientByPhone(IUser user, [NotNull] string phone) {
			if(phone == null) {
				throw new ArgumentNullException("phone");
			}
			EditSessionWriter.CheckPermission(user, "search clients", Permission.CAN_ACCESS_GUEST);
			// A blank phone returns null after the permission check, so the permission is enforced
			// even for empty input.
			if(phone.Trim() == string.Empty) {
				return null;
			}
			// If the phone cannot be normalized for the current culture, the raw string is
			// searched as is.
			var normalizedPhone = PhoneUtils.TryNormalize(phone, Localizer.Culture.Name) ?? phone;
			return Services.Search.SearchCustomersByPhone(normalizedPhone, 1)
				.SingleOrDefault();
		}

		/// <summary>
		/// <para>Возвращает клиента по переданной карте лояльности или null, если подходящей карты нет.</para>
		/// </summary>
		/// <param name="user">Пользователь, вызвавший метод.</param>
		/// <param name="cardNumber">Карта лояльности.</param>
		[CanBeNull]
		private static ICustomerEntity TryGetClientByCardNumber(IUser user, [NotNull] string cardNumber) {
			if(cardNumber == null) {
				throw new ArgumentNullException("cardNumber");
			}
			EditSessionWriter.CheckPermission(user, "search clients by card number", Permission.CAN_ACCESS_GUEST);
			// SingleOrDefault throws when more than one guest matches the card.
			return Services.Search.SearchCustomersByCardMatch(cardNumber, -1, null, Array.Empty<Guid>()).SingleOrDefault();
		}

		private IDisposable RegisterExternalOperation(string serviceName, string operationName, Func<(byte[] request, string operationName, int callerModuleId, Guid callerAppInstanceId), byte[]> operation) {
			return ServiceProviderFactory.ExternalOperations.Register(plugin.ModuleId, serviceName, operationName, operation, plugin.Name);
		}

		private byte[] CallExternalOperation(int pluginModuleId, string serviceName, string operationName, byte[] request, ITerminal terminal) {
			return ServiceProviderFactory.ExternalOperations.Call(pluginModuleId, serviceName, operationName, terminal, request, plugin.Name, plugin.ModuleId, Services.LocalDevices.LocalTerminal.Id, (code, message) => new ExternalOperationFailedException(message));
		}

		private IReadOnlyList<(int pluginModuleId, string serviceName, string operationName)> GetExternalOperations() {
			return ServiceProviderFactory.ExternalOperations.GetOperationNames();
		}

		/// <see cref="IOperationService.CreateEditSession" />
		public IEditSession CreateEditSession() {
			Services.MainCash.CheckMainCashConnected();

			// Interlocked gives each session a unique, increasing number even under concurrent
			// calls.
			return new EditSession(Interlocked.Increment(ref editSessionCounter));
		}

		/// <see cref="IOperationServiceInternal.SubmitChanges" />
		internal ISubmittedEntities SubmitChanges(IUser user, IEditSession editSession) {
			if(user == null) {
				throw new ArgumentNullException("user");
			}
			if(editSession == null) {
				throw new ArgumentNullException("editSession");
			}
			Services.MainCash.CheckMainCashConnected();
			var editSessionObj = (EditSession)editSession;
			Log.Debug($"Submitting edit session #{editSessionObj.Number} for plugin “{plugin.Name}” with {editSessionObj.Actions.Count} actions: {editSessionObj.Actions.Select(a => a.Description).Join(", ")}");
			// The action dump can be long, so it is built only when Trace is enabled.
			if(Log.Logger.IsEnabledFor(Level.Trace)) {
				Log.Trace($"Edit session with actions:{Environment.NewLine}{editSessionObj.Actions.Select(a => a.ToString()).Join(Environment.NewLine)}");
			}

			using(var editSessionWriter = new EditSessionWriter(user, editSessionObj, plugin.AllowedOperations)) {
				IDictionary<int, object> internalResultValues;
				try {
					editSessionWriter.PreCheckEditSession();
					// Locks are taken only after PreCheckEditSession passes and before
					// CheckEditSession, so checks that read current entity state run against
					// locked data; lockedObjectsToken supplies objects already held by earlier
					// sessions.
					editSessionWriter.LockEntities(lockedObjectsToken);
					editSessionWriter.CheckEditSession();
					internalResultValues = editSessionWriter.WriteChanges();
					editSessionWriter.PostCheckEditSession();
					editSessionWriter.ApplyAutoChanges();
				} catch(DataException ex) {
					Log.Debug($"Cancelled submitting edit session #{editSessionObj.Number} for plugin “{plugin.Name}”: {ex}");
					throw new UnexpectedInternalException("An unexpected database exception occured.");
				} catch(ConstraintViolationException ex) {
					// ConstraintViolationException is logged with its optional Reason, then
					// rethrown unchanged so the caller can react to it.
					var exInfo = $"{ex.GetType()}: {ex.Message}{(ex.Reason.HasValue ? $" Reason: {ex.Reason}" : String.Empty)}{Environment.NewLine}{ex.StackTrace}";
					Log.Debug($"Cancelled submitting edit session #{editSessionObj.Number} for plugin “{plugin.Name}”: {exInfo}");
					throw;
				} catch(Exception ex) {
					Log.Debug($"Cancelled submitting edit session #{editSessionObj.Number} for plugin “{plugin.Name}”: {ex}");
					throw;
				}
				// Submit runs only after every check and write succeeded; any exception above
				// leaves the session unsubmitted and the using block disposes the writer.
				var editSessionResultObj = editSessionWriter.Submit();
				Log.DebugFormat("Submitted edit session #{0} for plugin “{1}”",
					editSessionObj.Number,
					plugin.Name);
				// User events are generated from the values returned by WriteChanges and saved
				// only after a successful Submit, so a cancelled session produces no events.
				editSessionWriter.GenerateUserEvents(internalResultValues);
				editSessionWriter.SaveUserEvents();
				// When continuous locks are kept, the locks of this session are moved out of the
				// writer before it is disposed, and their locked objects are prepended to
				// lockedObjectsToken so later sessions see every object held so far.
				if(continuousLocks != null) {
					var locks = editSessionWriter.ExtractLocks();
					continuousLocks.AddRange(locks);
					lockedObjectsToken = locks
						.Select(lockHolder => lockHolder.LockedObjects)
						.ContinueWith(lockedObjectsToken)
						.Concat();
				}
				return editSessionResultObj;
			}
		}

		private ReaderWriterLockSlimExtensions.ReadLock PreventDisposing() {
			var token = disposingLock.GetReadLock();
			// The read lock is held for the caller's whole operation so disposal cannot start
			// midway; when already disposed, it is released before throwing.
			if(!Disposed) {
				return token;
			}
			token.Dispose();
			throw new ObjectDisposedException($"{GetType().Name} ({extensionPoint})");
		}

		[NotNull,
		 ItemNotNull]
		private IReadOnlyCollection<ICustomerEntity> SearchCustomers([CanBeNull] IUser user, [NotNull] string query, IxteMexApiV9::IxteMex.Api.Data.Search.SearchType searchType, ClientFields fields) {
			EditSessionWriter.CheckPermission(user, "search clients", Permission.CAN_ACCESS_GUEST);
			EditSessionWriter.CheckSearchQuery(query);
			// ClientFields accepts only the five low bits; any other bit makes the OR differ from
			// 31. For example 33 | 31 = 63, which is rejected.
			if(((int)fields | 31) != 31) {
				throw new ArgumentOutOfRangeException("fields", $"\"{(int)fields}\" is not valid value of enum {typeof(ClientFields).Name}");
			}
			return Services.Search.SearchCustomers(query, searchType.FromApi(), fields.FromApi(), Services.Config.CashServerConfig.MaxSearchResults, SearchCustomersType.WithoutEvents);
		}

		[NotNull,
		 ItemNotNull]
		private IReadOnlyCollection<IStreetEntity> SearchStreets(string query, IxteMexApiV9::IxteMex.Api.Data.Search.SearchType searchType, StreetFields fields, [CanBeNull] IReadOnlyCollection<ICity> cities) {
			EditSessionWriter.CheckSearchQuery(query);
			// StreetFields accepts only the two low bits; 4 | 3 = 7, which is rejected.
			if(((int)fields | 3) != 3) {
				throw new ArgumentOutOfRangeException("fields", $"\"{(int)fields}\" is not valid value of enum {typeof(StreetFields).Name}");
			}
			// An empty list is rejected rather than treated as no filter; null means all cities.
			if(cities != null && cities.IsEmpty()) {
				throw new ArgumentException("Cities filter must be either null (search in all cities) or non-empty list (seach in specified cities).", "cities");
			}
			return Services.Search.SearchStreets(query, cities, searchType.FromApi(), fields.FromApi(), Services.Config.CashServerConfig.MaxSearchResults);
		}

		private static void CheckOrderCanBePermanentRemove([NotNull] IBaseOrder order) {
			// An order cannot be removed permanently if any printed item was deleted by a method
			// other than the non-writeoff one.
			if(order.Items.Any(i => i.PrintTime.HasValue && i.DeletionMethod != null && i.DeletionMethod.DeletionMethodType != DeletionMethodType.NonWriteoff)) {
				throw new ConstraintViolationException("Cannot remove order with writeoff printed items.");
			}
		}
	}
}
