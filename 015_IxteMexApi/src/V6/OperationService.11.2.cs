/*
 * Implements the private helpers and edit-session submission behind the V6 API's OperationService.
 * Order-changing helpers share one pattern: take a silent lock on the order, verify it with
 * CheckLock, build changes through order.CreateBuilder(), then save the builder with the locked
 * objects before the lock is released. Binding a customer ties any card discount or price category
 * to the customer's id, and unbinding uses that id to find and drop them. SubmitChanges drives an
 * EditSessionWriter through a fixed sequence of checks and writes before Submit, and
 * PreventDisposing hands out a read lock on disposingLock, throwing if the service is already
 * disposed.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.Editors;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Phone;
using Brarovo.Framework.Localization;
using IxteMexApiV6::IxteMex.Api.Data.Search;
using IxteMex.Api.V6.Editors;
using IxteMex.Api.Exceptions;
using IxteMexApiV6::IxteMex.Api.Exceptions;
using IxteMex.Api.V6.Extensions;
using IxteMexApiV6::IxteMex.Api.RemotingHelpers;
using Projector = IxteMex.Api.V6.Data.Projector;
using ReadLock = Brarovo.Framework.Common.ReaderWriterLockSlimExtensions.ReadLock;
using ConstraintViolationException = IxteMexApiV6::IxteMex.Api.Exceptions.ConstraintViolationException;

namespace IxteMex.Api.V6 {
    using IOperationService = IxteMexApiV6::IxteMex.Api.V6.IOperationService; // not V10's IxteMex.Api.IOperationService
	/// <summary>
	/// Имплементация <see cref="IOperationService"/>.
	/// </summary>
	internal sealed partial class OperationService : MarshalByRefObject, IOperationService, IDisposable {
		///<summary>
		/// Привязывает клиента к заказу
		/// </summary>
		private static bool AddClientToOrder(IUser user, IBaseOrderEntity order, ICustomer client) {
			// The lock is checked before any validation, so the checks, the builder work and the
			// Save below all run under the same lock, which the using block releases only after
			// saving.
			using (var orderLocker = order.GetNewLockSilent()) {
				CheckLock(orderLocker);

				// Deleted and blacklisted clients are rejected before a builder exists, so the
				// order is left untouched.
				if (client.IsDeleted) {
					throw new EntityUsingException(client.Id, "Client is deleted.");
				}
				if (client.InBlackList) {
					throw new EntityUsingException(client.Id, "Client in blacklist.");
				}

				var authData = Services.DataFactory.CreateAuthData(user);
				// A blank card number skips the lookup, and the "as" cast turns a result that is
				// not an IDiscountCard into null; either way the client is bound with no card
				// effect.
				var discountCard = string.IsNullOrWhiteSpace(client.CardNumber) ? null : Services.Discounts.GetCardInfo(client.CardNumber) as IDiscountCard;
				var builder = order.CreateBuilder();

				// Card discounts and price categories are applied only when the card was found and
				// Services.BraratroCard51 is disabled; otherwise the customer is bound with no card
				// effect.
				if (discountCard != null && !Services.BraratroCard51.IsEnabled) {
					// A card with a discount type always takes this branch; its price category is
					// used only when Type is null.
					if (discountCard.Type != null) {
						EditSessionWriter.CheckAddDiscountPermission(user);
						if (discountCard.Type == null) {
							throw new EntityUsingException(discountCard.Id, "discountCard.Type is null.");
						}
						// The card's discount type must be a card type and applicable by card
						// number, otherwise the call throws with the type's id and name.
						if (!discountCard.Type.IsCard || !discountCard.Type.CanApplyByCardNumber) {
							throw new EntityUsingException(discountCard.Id,
								"discountCard.Type (Id = {0}, Name = {1}) cannot be applied by card number", discountCard.Type.Id,
								discountCard.Type.Name);
						}
						EditSessionWriter.CheckDiscountIsActiveAndApplicable(discountCard.Type, order);
						// The item is tagged with client.Id, which is what RemoveOrderClient
						// matches when it later removes this card discount.
						EditSessionWriter.AddDiscountItem(builder,
							discountCard.CreateDiscountItem(DiscountSource.Cashier, authData, client.Id));
					}

					else if (discountCard.PriceCategory != null) {
						EditSessionWriter.CheckAssignPriceCategoryByCardPermission(user);
						// Assigning the category the order already has is rejected instead of
						// silently repeated.
						if (builder.AppliedPriceCategory != null && discountCard.PriceCategory == builder.AppliedPriceCategory.PriceCategory) {
							throw new EntityUsingException(discountCard.PriceCategory.Id, "Price category already assigned the order.");
						}

						// client.Id is stored with the category so RemoveOrderClient can reset it
						// through IPriceCategoryByDiscountCard.CustomerId.
						AssignPriceCategory(builder, discountCard.PriceCategory, discountCard, null, client.Id);
					}
				}

				// Runs whether or not a card was applied, and before the new customer is bound.
				EditSessionWriter.DeleteCustomersWithDiscountsIfRequired(builder, authData);

				// Blocks on the task; its bool becomes the return value, but the builder is saved
				// regardless of it.
				var result = Services.CustomerToOrderBinding.AddCustomerToOrder(builder, client, false).Result;

				builder.ToBaseOrder().Save(orderLocker.LockedObjects);

				return result;
			}
		}

		///<summary>
		/// Отвязывает клиента от заказа
		/// </summary>
		private static bool RemoveOrderClient(IUser user, IBaseOrderEntity order, ICustomer customer) {
			using (var orderLocker = order.GetNewLockSilent()) {
				CheckLock(orderLocker);

				var builder = order.CreateBuilder();
				// When the binding service reports nothing removed, the method returns false
				// without saving, so no discount or price category is touched.
				if (!Services.CustomerToOrderBinding.RemoveCustomerFromOrder(builder, customer).Result) {
					return false;
				}

				// Only the first card discount item carrying this customer's id is removed.
				var discountCardDiscountItem = builder.Discounts.Items.OfType<ICardDiscountItem>()
				                                                      .FirstOrDefault(dc => dc.CustomerId == customer.Id);
				if (discountCardDiscountItem != null) {
					Services.Discounts.RemoveOrderDiscountItem(builder, discountCardDiscountItem, user);
				}

				// The price category is cleared only if it came from this customer's card;
				// categories from other sources or customers stay.
				if (builder.AppliedPriceCategory is IPriceCategoryByDiscountCard priceByDiscountCardCategory) {
					if (priceByDiscountCardCategory.CustomerId == customer.Id) {
						Services.Orders.AssignPriceCategory(builder, null);
					}
				}

				builder.ToBaseOrder().Save(orderLocker.LockedObjects);
			}

			return true;
		}

		///<summary>
		/// Возвращает все активные типы оплат платёжной системы процессора
		/// </summary>
		private static IEnumerable<IPaymentType> GetActivePaymentTypes(IExternalPaymentProcessor processor) {
			if (processor == null) {
				throw new ArgumentNullException(nameof(processor));
			}

			// Keeps non-deleted external payment types whose payment system name equals the
			// processor's key, skipping types with no payment system, then keeps those Payment
			// reports enabled; the query is deferred, so it is evaluated when the caller
			// enumerates it.
			return Services.ServerEntities.GetAllNotDeleted<IExternalPaymentType>().Where(pt => pt.PaymentSystem != null && pt.PaymentSystem.Name.Equals(processor.PaymentSystemKey)).Where(pt => Services.Payment.IsEnabled(pt, false));
		}

		///<summary>
		/// Получить параметры точечных скидок
		///</summary>
		private static IxteMexApiV6::IxteMex.Api.Data.Orders.ISelectiveDiscountItemSettings GetSelectiveDiscountItemSettings(
			IBaseOrderEntity order, IxteMexApiV6::IxteMex.Api.Data.Orders.IDiscountItem apiDiscountItem) {
			if (order == null) {
				throw new ArgumentNullException(nameof(order));
			}
			if (apiDiscountItem == null) {
				throw new ArgumentNullException(nameof(apiDiscountItem));
			}

			var apiDiscountType = apiDiscountItem.DiscountType;
			// SingleOrDefault throws if the order holds more than one item of this discount type;
			// none leads to the ArgumentException below.
			var discountItem = order.Discounts.Items.SingleOrDefault(i => i.Type.Id == apiDiscountType.Id);
			if (discountItem == null) {
				throw new ArgumentException(String.Format(
					"Order №{0} ({1}) doesn't contain discount item of type “{2}” ({3})",
					order.Number, order.Id, apiDiscountType.Name, apiDiscountType.Id));
			}

			var selectiveDiscountItem = discountItem as ISimpleDiscountItem;
			// Null is returned for non-simple discount items and for simple items without an entry
			// list.
			if (selectiveDiscountItem == null || selectiveDiscountItem.ApplicableEntryIds == null) {
				return null;
			}

			// One Projector serves all three joins, giving each projected entry the order's prices
			// and discounts.
			var projector = new Projector();
			// Product items are matched only at the top level, while modifiers and components
			// below are searched with WithIncludedChildren; an id listed twice in
			// ApplicableEntryIds yields its entry twice, as Join does.
			var items = order.Items
			                 .OfType<IProductOrderItem>()
			                 .Join(selectiveDiscountItem.ApplicableEntryIds,
			                       item => item.Id,
			                       itemId => itemId,
			                       (item, _) => projector.CreateFrom(item, order, projector.OrdersPrices[order],
			                                                         projector.OrdersDiscounts[order]));
			var modifiers = order.Items
			                     .WithIncludedChildren()
			                     .OfType<IChoiceBindingEntry>()
			                     .Join(selectiveDiscountItem.ApplicableEntryIds,
			                           modifier => modifier.Id,
			                           modifierId => modifierId,
			                           (modifier, _) => projector.CreateFrom(modifier, order, projector.OrdersPrices[order],
			                                                                 projector.OrdersDiscounts[order]));
			var components = order.Items
			                      .WithIncludedChildren()
			                      .OfType<ICompoundItemComponent>()
			                      .Join(selectiveDiscountItem.ApplicableEntryIds,
			                            component => component.Id,
			                            id => id,
			                            (component, _) => projector.CreateFrom(component, order, projector.OrdersPrices[order],
			                                                                   projector.OrdersDiscounts[order]));
			return new Data.Orders.SelectiveDiscountItemSettings(items, modifiers, components);
		}

		/// <summary>
		/// Возвращает все скидки, примененные к данному заказу.
		/// </summary>
		/// <param name="order">Заказ</param>
		private IEnumerable<IAppliedDiscountItem> GetOrderAppliedDiscounts(IBaseOrder order) {
			if (order == null) {
				throw new ArgumentNullException(nameof(order));
			}

			// ToList runs the discount calculation now rather than on enumeration.
			return Services.Discounts.ApplyOrGetFixedDiscounts(order).ToList();
		}

		///<summary>
		/// Поиск клиента по номеру телефона
		///</summary>
		///<param name="phone">Строка с номером телефона</param>
		private static ICustomerEntity TryGetClientByPhone(string phone) {
			if (phone == null) {
				throw new ArgumentNullException(nameof(phone));
			}

			// A whitespace-only phone returns null without searching.
			if (phone.Trim() == string.Empty) {
				return null;
			}

			var culture = Localizer.Culture.Name;

			// Normalization uses the current localizer culture; if TryNormalize returns null the
			// raw input is searched as is.
			var targetPhone = PhoneUtils.TryNormalize(phone, culture) ?? phone;

			// The search is capped at one result, so SingleOrDefault yields that customer or null.
			return Services.Search.SearchCustomersByPhone(targetPhone, 1).SingleOrDefault();
		}

		private IDisposable RegisterExternalOperation(string serviceName, string operationName, RemotableFunc<byte[], byte[]> operation) {
			// The registration handle is both kept among the plugin's resources and returned to
			// the caller.
			var contextReleaser = ApiServiceProviderFactory.ExternalOperations.Register(
				serviceName, operationName, operation.Invoke, plugin.Name);
			plugin.AddResource(contextReleaser);
			return contextReleaser;
		}

		private byte[] CallExternalOperation(string serviceName, string operationName, byte[] request) {
			// Failures reported by the external operation are raised as
			// ExternalOperationFailedException built from the message; the plugin name identifies
			// the caller.
			return ApiServiceProviderFactory.ExternalOperations.Call(serviceName, operationName, request, plugin.Name, message => new ExternalOperationFailedException(message));
		}

		///<summary>
		/// Получить словарь доступных внешних операций (пары «сервис — операция»)
		///</summary>
		private IReadOnlyDictionary<String, IReadOnlyList<String>> GetExternalOperations() {
			return ApiServiceProviderFactory.ExternalOperations.GetOperationNames();
		}

		#region ICustomersService

		private IReadOnlyCollection<ICustomerEntity> SearchCustomers(string query,
		                                                             SearchType searchType,
		                                                             ClientFields fields) {
			if (query == null) {
				throw new ArgumentNullException(nameof(query));
			}
			// Query length must be 1 to 200 characters, and fields may hold only bits inside
			// ClientFields.Any; any bit outside that mask makes the masked value nonzero and
			// throws.
			if (query.Length == 0 || query.Length > 200) {
				throw new ArgumentOutOfRangeException(nameof(query), $"Value must be between {1} and {200} inclusive");
			}
			if ((fields & ~ClientFields.Any) != 0) {
				throw new ArgumentOutOfRangeException(nameof(fields), $"\"{(int) fields}\" is not valid value of enum {nameof(ClientFields)}");
			}

			// Only SearchType.Contains selects fuzzy matching; any other value searches strictly,
			// and results are capped by MaxSearchResults from the config.
			var mode = searchType == SearchType.Contains ? SearchMode.Fuzzy : SearchMode.Strict;
			return Services.Search.SearchCustomers(query, mode, fields.ToSearchCustomerFields(),
			                                              Services.Config.CashServerConfig.MaxSearchResults);
		}

		#endregion ICustomersService

		///<summary>
		/// Проверка заказа перед окончательным удалением
		/// </summary>
		/// <param name="order">заказ</param>
		private static void CheckOrderCanBePermanentRemove(IBaseOrder order) {
			// An order is blocked if any item was printed and has a deletion method other than
			// NotDeleted; items with a null deletion method do not block it.
			if (order.Items.Any(i => i.PrintTime != null && i.DeletionMethod != null && i.DeletionMethod.DeletionMethodType != DeletionMethodType.NotDeleted)) {
				throw new ConstraintViolationException("Cannot remove order with writeoff printed items.");
			}
		}

		///<summary>
		/// Общая часть функций удаления заказа из таблиц
		/// </summary>
		private void DeleteOrderAndHideItemsFromOlap(IUser user, IBaseOrderEntity order) {
			// The method name in the message comes from an expression, so it follows renames of
			// CancelNewDeliveryAndHideItemsFromOlap.
			if (order is IDeliveryOrder) {
				throw new EntityUsingException(
					order.Id,
					"Delivery orders cannot be removed. Use “{0}” method to remove them.",
					ExpressionHelper.GetMethodName<IOperationService>(i => i.CancelNewDeliveryAndHideItemsFromOlap(null, null, null)));
			}

			using (var orderLocker = order.GetNewLockSilent()) {
				CheckLock(orderLocker);
				// Checks run in order under the lock (lock taken, order deletable, no printed
				// write-offs) before the order is deleted without events.
				CheckOrderCanBeDeleted(order, user, false);

				CheckOrderCanBePermanentRemove(order);

				Services.Orders.DeleteOrderWithoutEvents(order, orderLocker.LockedObjects, user);
			}
		}

		///<summary>
		/// Отмена только что созданного заказа и скрытие из таблиц
		/// </summary>
		/// <param name="user">пользователь</param>
		/// <param name="order">заказ</param>
		/// <param name="cancelCause">причина отмены доставки</param>
		private void CancelNewDeliveryAndHideItemsFromOlap(IUser user, IDeliveryOrderEntity order, IDeliveryCancelCause cancelCause) {
			// A deleted cancel cause is rejected before any lock is taken.
			if (cancelCause.Deleted) {
				throw new CannotUseInactiveEntityException(cancelCause.Id, "DeliveryCancelCause");
			}
			using (var orderLocker = Services.Locks.GetNewLockSilent(order)) {
				CheckLock(orderLocker);
				CheckDeliveryCanBeCanceled(order, user);
				CheckOrderCanBeDeleted(order, user, false);
				CheckOrderCanBePermanentRemove(order);
				var cancellationParams =
					new DeliveryCancellationParams(cancelCause, null, DateTime.Now);
				Services.Orders.DeleteOrderWithoutEvents(order, orderLocker.LockedObjects, user, cancellationParams);
			}
		}

		///<summary>
		///Создание edit session
		///</summary>
		public IEditSession CreateEditSession() {
			// Interlocked.Increment gives every session a distinct number even under concurrent
			// calls; the first session gets the counter's starting value plus one.
			return new EditSession(Interlocked.Increment(ref editSessionCounter));
		}

		internal ISubmittedEntities SubmitChanges(IUser user, IEditSession editSession) {
			if (user == null) {
				throw new ArgumentNullException(nameof(user));
			}
			if (editSession == null) {
				throw new ArgumentNullException(nameof(editSession));
			}
			// Only sessions created by CreateEditSession are accepted; any other IEditSession
			// implementation fails this cast with InvalidCastException.
			var session = (EditSession)editSession;

			Log.DebugFormat("Submitting edit session #{0} for plugin “{1}” with {2} actions: {3}",
			                session.Number, plugin.Name, session.Actions.Count,
			                session.Actions.Select(a => a.GetType().Name).Join(", "));
			using (var writer =
				new EditSessionWriter(user, session, plugin.AllowedOperations, lockedObjectsToken)) {
				// Steps run strictly in this order (pre-check, lock, check, write, post-check,
				// auto changes); any exception is logged and rethrown, and the using block
				// disposes the writer without submitting.
				try {
					writer.PreCheckEditSession();
					writer.LockEntities();
					writer.CheckEditSession();
					writer.WriteChanges();
					writer.PostCheckEditSession();
					writer.ApplyAutoChanges();
				} catch (Exception e) {
					Log.DebugFormat("Cancelled submitting edit session #{0} for plugin “{1}”: {2}",
					                session.Number, plugin.Name, e);
					throw;
				}
				// Submit sits outside the try, so a failure here is not logged as a cancelled
				// session.
				var result = writer.Submit();
				Log.DebugFormat("Submitted edit session #{0} for plugin “{1}”",
				                session.Number, plugin.Name);
				return result;
			}
		}

		#region Helpers

		/// <summary>
		/// Отвергает вызов Dispose до освобождения лока, который, в случае MarshalByRefObject'ов, можно считать на всё время жизни API-клиента.
		/// </summary>
		private ReadLock PreventDisposing() {
			// The read lock is taken before the disposed flag is read, so the check cannot race a
			// Dispose that waits for this lock; the caller must dispose the returned lock.
			var result = disposingLock.GetReadLock();

			if (!disposed) {
				return result;
			}

			// On the disposed path the lock is released before throwing so it is not held forever.
			result.Dispose();
			throw new ObjectDisposedException($"{GetType().Name} ({extensionPoint})");
		}

		#endregion
	}
}
