/*
 * Finds closed orders by payment sum, turns server past-order records into API PastOrder objects,
 * and stornos (returns) either a whole past order or chosen items through the cash register
 * service. GetPastOrdersByPaymentSum projects each server record with CreatePastOrder.
 * CreatePastOrder also stores each order's origin name in OriginNamesForPastOrdersCache, and
 * StornoPastOrderItemsImpl reads that cache back when posting a return. Both storno entry points
 * lead to StornoPastOrderItemsImpl. It checks configuration, entity state, permissions and
 * available cash, uses ConvertPastOrderItems to build a tree of ReturnProductData, and then calls
 * StornoProducts while it holds the cafe session.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Brarovo.Common.Extensions;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V8Preview7.Data;
using IxteMex.Api.V8Preview7.Editors;
using IxteMex.Api.V8Preview7.Extensions;
using IxteMex.Localization.Resources;
using ChequeAdditionalInfo = IxteMex.Api.Data.Payments.ChequeAdditionalInfo;
using OrganizationDetailsInfo = IxteMex.Api.Data.Payments.OrganizationDetailsInfo;
using OrderIdAndNum = IxteMex.Api.Data.Orders.OrderIdAndNum;
using PastOrder = IxteMex.Api.Data.Orders.PastOrder;
using PastOrderItem = IxteMex.Api.Data.Orders.PastOrderItem;
using PastOrderPayment = IxteMex.Api.Data.Orders.PastOrderPayment;
using PastOrderHrsTransaction = IxteMex.Api.Data.Orders.PastOrderHrsTransaction;
using Permission = Brarovo.Data.Permission;
using TaxationSystem = IxteMex.Api.Data.Device.Tasks.TaxationSystem;
namespace IxteMex.Api.V8Preview7
{
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Passes sum as both of the first two search arguments and projects each record with
		/// CreatePastOrder. ToList runs inside the try, so a BrarovoServiceException raised while
		/// enumerating or projecting is also caught here.
		/// </summary>
		private static IReadOnlyCollection<PastOrder> GetPastOrdersByPaymentSum(decimal sum, DateTime? minCloseTime, DateTime? maxCloseTime)
		{
			try
			{
				return Services.PastOrders.GetPastOrdersByPaymentSum(sum, sum, minCloseTime, maxCloseTime)
						   .Select(CreatePastOrder)
						   .ToList();
			}
			catch (Brarovo.Data.BrarovoServiceException ex)
			{
				// When a bound is null, the log text shows DateTime.Now minus three months or
				// DateTime.Now in its place. These values only go into the message and are not
				// passed to the search.
				Log.InfoFormat("Could not connect to the server to search past orders by specified interval: {0} - {1} with specified payment sum: {2}.",
								minCloseTime == null ? DateTime.Now.AddMonths(-3).ToString(CultureInfo.CurrentCulture) : minCloseTime.Value.ToString(CultureInfo.CurrentCulture),
								maxCloseTime == null ? DateTime.Now.ToString(CultureInfo.CurrentCulture) : maxCloseTime.Value.ToString(CultureInfo.CurrentCulture),
								sum.ToString(CultureInfo.CurrentCulture));
				// Only the message of the server exception is carried into the new
				// ServerConnectionException.
				throw new ServerConnectionException(ex.Message);
			}
		}

		private static PastOrder CreatePastOrder(Brarovo.Data.PastOrder order)
		{
			// Records the origin name under the order id so a later storno of this order can pass
			// it to StornoProducts. A null origin name leaves any earlier cache entry unchanged.
			if (order.OriginName != null)
			{
				OriginNamesForPastOrdersCache[order.OrderId] = order.OriginName;
			}

			// One Projector instance serves every nested projection of this order, including its
			// items and payments.
			var projector = new Projector();
			// Null optional parts map to null here, such as GroupOrder, SourceOrder, OrderType and
			// ProductSize. A null Storned becomes false and a null WriteoffReason becomes an empty
			// string. Restaurant section and products are resolved with Get, while other entities
			// use TryGet. GroupPastOrders are projected recursively, so their origin names are
			// cached too.
			var pastOrder = new PastOrder
			{
				OrderId = order.OrderId,
				Number = order.Number,
				GroupOrderInfo = order.GroupOrder == null
									 ? null
									 : new OrderIdAndNum
									 {
										 OrderId = order.GroupOrder.OrderId,
										 OrderNum = order.GroupOrder.OrderNum
									 },
				SourceOrderInfo = order.SourceOrder == null
									  ? null
									  : new OrderIdAndNum
									  {
										  OrderId = order.SourceOrder.OrderId,
										  OrderNum = order.SourceOrder.OrderNum
									  },
				Storned = order.Storned == true,
				Deleted = order.Deleted,
				CloseTime = order.CloseTime,
				OpenTime = order.OpenTime,

				CafeSessionNumber = order.CafeSessionNumber,
				CafeSessionOpenTime = order.CafeSessionOpenTime,
				FiscalChequeNumbers = order.FiscalChequeNumbers,
				TableNumber = order.TableNumber,

				OrderType = order.OrderType == null ? null : projector.CreateFrom(Services.ServerEntities.TryGet<IOrderType>(order.OrderType.Id)),
				Cashier = projector.CreateFrom(Services.ServerEntities.TryGet<IUser>(order.Cashier.Id)),
				CashRegister = projector.CreateFrom(Services.ServerEntities.TryGet<ICashRegister>(order.CashRegister.Id)),
				Waiter = projector.CreateFrom(Services.ServerEntities.TryGet<IUser>(order.Waiter.Id)),
				RestaurantSection = projector.CreateFrom(Services.ServerEntities.Get<IRestaurantSection>(order.RestaurantSection.Id)),
				Items = order.Items.Select(item => new PastOrderItem
				{
					Amount = item.Amount,
					IsMainDish = item.IsMainDish,
					Price = item.Price,
					SumWithDiscounts = item.SumWithDiscounts,
					SumWithoutDiscounts = item.SumWithoutDiscounts,

					Product = projector.CreateFrom(Services.ServerEntities.Get<IProduct>(item.Product.Id)),
					ProductSize = item.ProductSize == null ? null : projector.CreateFrom(Services.ServerEntities.TryGet<IProductSize>(item.ProductSize.Id))
				}).ToList(),
				Payments = order.Payments.Select(payment => new PastOrderPayment
				{
					IsPrepay = payment.IsPrepay(),
					Sum = payment.Sum,

					PaymentType = projector.CreateFrom(Services.ServerEntities.TryGet<IPaymentType>(payment.PaymentType.Id))
				}).ToList(),
				CardTransactions = order.CardTransactions.Select(transaction => new PastOrderHrsTransaction
				{
					GuestHrsIdentifier = transaction.GuestHrsIdentifier,
					GuestName = transaction.GuestName,
					RoomNumber = transaction.RoomNumber
				}).ToList(),
				GroupPastOrders = order.GroupPastOrders.Select(CreatePastOrder).ToList(),
				WriteoffReason = order.WriteoffReason ?? string.Empty
			};

			return pastOrder;
		}

		private void StornoPastOrder(IUser user, PastOrder pastOrder, IPaymentType paymentType, IRemovalType removalType, IRestaurantSection restaurantSection, IOrderType orderType,
										   ChequeAdditionalInfo chequeAdditionalInfo, TaxationSystem? apiTaxationSystem, OrganizationDetailsInfo apiOrganizationDetailsInfo)
		{
			// Passes the order along with all of its items. That enables the repeat-storno
			// permission check, the return comment, the source and group order info and the cached
			// origin name.
			StornoPastOrderItemsImpl(user, pastOrder, pastOrder.Items.ToList(), paymentType, removalType, restaurantSection, orderType, chequeAdditionalInfo, apiTaxationSystem, apiOrganizationDetailsInfo);
		}

		private void StornoPastOrderItems(IUser user, IReadOnlyCollection<PastOrderItem> items, IPaymentType paymentType, IRemovalType removalType, IRestaurantSection restaurantSection, IOrderType orderType,
													 ChequeAdditionalInfo chequeAdditionalInfo, TaxationSystem? apiTaxationSystem, OrganizationDetailsInfo apiOrganizationDetailsInfo)
		{
			// Passes a null order, so every step in the implementation that depends on the order
			// is skipped and only the items are returned.
			StornoPastOrderItemsImpl(user, null, items, paymentType, removalType, restaurantSection, orderType, chequeAdditionalInfo, apiTaxationSystem, apiOrganizationDetailsInfo);
		}

		private void StornoPastOrderItemsImpl(IUser user, PastOrder pastOrder, IReadOnlyCollection<PastOrderItem> items,
										   IPaymentType paymentType, IRemovalType removalType, IRestaurantSection restaurantSection, IOrderType orderType,
										   ChequeAdditionalInfo chequeAdditionalInfo, TaxationSystem? apiTaxationSystem, OrganizationDetailsInfo apiOrganizationDetailsInfo)
		{
			// An order counts as already stornoed when its Storned flag is set or when one of its
			// group past orders has a SourceOrderInfo pointing back to it. In that case this extra
			// permission is required on top of the one checked later.
			if (pastOrder != null && (pastOrder.Storned || pastOrder.GroupPastOrders.Any(o => o.SourceOrderInfo?.OrderId == pastOrder.OrderId)))
			{
				EditSessionWriter.CheckPermission(user, "storno past order again", Permission.CAN_STORN_CLOSED_ORDERS_AGAIN);
			}

			// Every storno runs on the default cash register, and that register must have an open
			// cafe session.
			var cashRegister = Services.LocalDevices.DefaultCashRegister;
			if (cashRegister == null)
			{
				throw new ConstraintViolationException("Default cash register is not configured.");
			}

			if (!Services.CafeSessions.IsCafeSessionOpen(cashRegister))
			{
				throw new ConstraintViolationException($"Cafe session is closed on cash register \"{cashRegister.FriendlyName}\" ({cashRegister.Id}).");
			}

			if (paymentType.Deleted)
			{
				throw new EntityUsingException(paymentType.Id, $"Payment type \"{paymentType.Name}\" is deleted.");
			}

			if (!Services.Payment.IsAvailableForReturnProducts(paymentType))
			{
				throw new EntityUsingException(paymentType.Id, $"Payment type \"{paymentType.Name}\" is not supported to storno past order items.");
			}

			if (removalType.Deleted)
			{
				throw new EntityUsingException(removalType.Id, $"Removal type \"{removalType.Name}\" is deleted.");
			}

			if (!removalType.IsValidForReturnProducts())
			{
				throw new EntityUsingException(removalType.Id, $"Removal type \"{removalType.Name}\" is not supported to storno past order items.");
			}

			// The check above calls IsValidForReturnProducts without an argument. Passing true
			// decides whether this removal type also writes the products off.
			var withWriteoff = removalType.IsValidForReturnProducts(true);

			var docType = DocumentType.Write_off;
			// The first non-deleted configurable payment type with the Write_off document type is
			// looked up in every case. It is passed to StornoProducts even without write-off,
			// where it may be null. Its absence only fails the storno when withWriteoff is true.
			var docPaymentType = Services.ServerEntities.GetAllNotDeleted<IPaymentType>()
				.OfType<IConfigurablePaymentType>()
				.FirstOrDefault(p => p.DocumentType == docType);
			if (withWriteoff)
			{
				if (docPaymentType == null)
				{
					throw new ConstraintViolationException("There is no document payment type to storno past order items with write off.");
				}
			}

			if (restaurantSection.Store == null)
			{
				throw new EntityUsingException(restaurantSection.Id, $"Restaurant section \"{restaurantSection.Name}\" must have store.");
			}

			if (orderType != null && orderType.Deleted)
			{
				throw new EntityUsingException(orderType.Id, $"Order type \"{orderType.Name}\" is deleted.");
			}

		    // A null taxation system skips this check. Otherwise it must be one of the systems the
		    // current group allows for returns without an order.
		    var taxationSystem = AgentTasksExtensions.ConvertToBrarovo(apiTaxationSystem);
            var availableTaxationSystemsToReturnWithoutOrder = ServiceFactory.Instance.Config.Group.Current.GetAvailableTaxationSystemsToReturnWithoutOrder();
		    if (taxationSystem != null && !availableTaxationSystemsToReturnWithoutOrder.Contains(taxationSystem))
		    {
		        throw new ConstraintViolationException($"Taxation system \"{apiTaxationSystem.Value}\" is not supported to storno past order items.");
		    }

			// ToList forces the lazy iterator, so its errors for an empty list or a first item
			// that is not a main dish appear here, before the cafe session is taken.
			var productsData = ConvertPastOrderItems(items, restaurantSection, cashRegister, paymentType, withWriteoff, orderType, taxationSystem).ToList();

			// Adds only the top-level entries from ConvertPastOrderItems. Non-main items are
			// nested in their parent's Children and are not added separately here.
			var sum = productsData.Sum(i => i.Sum);
		    // Both bounds are inclusive, so a sum exactly equal to a bound is accepted.
		    if (sum > 9999999999999999999m)
		    {
		        throw new ConstraintViolationException($"Past order items sum {sum} cannot be greater than {9999999999999999999m}.");
		    }

            if (sum < -9999999999999999999m)
            {
                throw new ConstraintViolationException($"Past order items sum {sum} cannot be less than {-9999999999999999999m}.");
            }

            // TryUseCafeSession returns null when other cash operations block the register. The
            // using block releases the session on exit, including when a later check or the post
            // throws.
            using (var cafeSessionUser = Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
                var cafeSession = Services.CafeSessions[cashRegister];
                if (cafeSessionUser == null || cafeSession == null)
                {
                    throw new CafeSessionException("Cannot storno past order items because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);
                }

                // Permission is checked only after the session is held. Returns with write-off
                // need their own permission.
                var storVerifyPermission = withWriteoff ? Permission.CAN_STORN_CLOSED_ORDERS_WITH_WRITEOFF : Permission.CAN_STORN_CLOSED_ORDERS;
                EditSessionWriter.CheckPermission(user, "storno past order items", storVerifyPermission);

                var useCashDrawers = Services.CashDrawers.UseCashDrawersMapping;

                ICashDrawer cashDrawer = null;
                // A cash drawer is needed only when the payment type opens one on pay and cash
                // drawer mapping is enabled. The first drawer available to this user on the
                // session's register is used.
                if (paymentType.OpenCashDrawerOnPay && useCashDrawers)
                {
                    var cashDrawerHolder = Services.CashDrawers.GetFirstCashDrawer(cafeSession.CashRegister, user);
                    if (cashDrawerHolder == null)
                    {
                        throw new ConstraintViolationException("Cannot storno past order items because there is no user with cash drawer.");
                    }

                    cashDrawer = cashDrawerHolder.CashDrawer;
                }

                // Only cash payment types with a positive sum must be covered by cash. With drawer
                // mapping, cash is measured per drawer; the drawer id is null when no drawer was
                // chosen. Example: sum 150 with book cash 100 throws.
                if (paymentType as ICashPaymentType != null && sum > 0)
                {
                    var bookCash = !useCashDrawers ? cafeSession.GetCalculatedBookCash() : cafeSession.GetCashTransactionSum(cashDrawer?.Id);
                    if (sum > bookCash)
                    {
                        throw new ConstraintViolationException("Cannot storno past order items because there is no cash money " + (useCashDrawers ? "in the cash drawer" : "in the cash register") + ".");
                    }
                }

                EditSessionWriter.CheckChequeAdditionalInfo(cashRegister, chequeAdditionalInfo);

                // Only a whole-order storno gets a comment. It is built from the order number, the
                // close time formatted as dd.MM.yy HH:mm, and the cafe session number.
                var comment = pastOrder != null
					? string.Format(PastOrdersLocalResources.ReturnOrderComment, pastOrder.Number, pastOrder.CloseTime.ToString("dd.MM.yy HH:mm"), pastOrder.CafeSessionNumber)
					: null;
				Brarovo.CashServer.Services.Data.Orders.OrderIdAndNum sourceOrderInfo = pastOrder != null ? new Brarovo.CashServer.Services.Data.Orders.OrderIdAndNum(pastOrder.OrderId, pastOrder.Number) : null;
				Brarovo.CashServer.Services.Data.Orders.OrderIdAndNum groupOrderInfo = pastOrder?.GroupOrderInfo != null
					? new Brarovo.CashServer.Services.Data.Orders.OrderIdAndNum(pastOrder.GroupOrderInfo.OrderId, pastOrder.GroupOrderInfo.OrderNum)
					: null;
				// Without an order the lookup uses Guid.Empty. If no entry is found, originName
				// stays null.
				OriginNamesForPastOrdersCache.TryGetValue(pastOrder?.OrderId ?? Guid.Empty, out var originName);
				// The API cheque info and the organization details are converted to server types
				// for the call, and the last argument is passed as null.
				var postResult = Services.CashRegister.StornoProducts(
					sourceOrderInfo,
					groupOrderInfo,
					cafeSession,
					paymentType,
					restaurantSection,
					productsData,
					user,
					Services.DataFactory.CreateAuthData(user),
					removalType,
					orderType,
					chequeAdditionalInfo.ConvertFromApi(),
					withWriteoff,
					docPaymentType,
					taxationSystem,
					apiOrganizationDetailsInfo.ConvertFromApi(),
					comment,
					originName,
					null);
				// A failed post becomes a PaymentActionFailedException that carries the service's
				// message.
				if (!postResult.Success)
				{
					throw new PaymentActionFailedException("Storno past order items failed. " + postResult.Message);
				}
			}
		}

		/// <summary>
		/// Lazy iterator that groups the flat item list into main dishes, each holding the items
		/// that follow it until the next main dish. Only main dishes are yielded.
		/// </summary>
		private IEnumerable<ReturnProductData> ConvertPastOrderItems(IReadOnlyCollection<PastOrderItem> items, IRestaurantSection section, ICashRegister cashRegister, IPaymentType paymentType, bool withWriteoff,
			IOrderType orderType, Brarovo.Data.TaxationSystem taxationSystem)
		{
			var firstItem = items.FirstOrDefault();

			if (firstItem == null)
			{
				throw new ArgumentOutOfRangeException(nameof(items), @"Collection of past order items cannot be empty.");
			}

			// The first item must be a main dish because every non-main item is attached to the
			// most recent main dish before it.
			if (!firstItem.IsMainDish)
			{
				throw new ConstraintViolationException("First of past order items must be marked as a main dish.");
			}

			var parent = ConvertPastOrderItem(firstItem, null, section, cashRegister, paymentType, withWriteoff, orderType, taxationSystem);
			yield return parent;

			foreach (var item in items.Skip(1))
			{
				// Example: for [A main, m1, m2, B main, m3], it yields A with Children m1 and m2,
				// then B with Children m3. Non-main items receive their parent when converted.
				var product = ConvertPastOrderItem(item, item.IsMainDish ? null : parent, section, cashRegister, paymentType, withWriteoff, orderType, taxationSystem);
				if (item.IsMainDish)
				{
					parent = product;
					yield return parent;
				}
				else
				{
					parent.Children.Add(product);
				}
			}
		}
	}
}
