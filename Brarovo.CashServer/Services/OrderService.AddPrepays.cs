/*
 * Records prepayments on an order and finds a cafe session for deleting a prepay. AddPrepays saves
 * the order and builds one prepay transaction per payment item, splitting them into fiscal and
 * non-fiscal lists. Registered before-cheque handlers may then change the order or block the
 * operation. Fiscal transactions are printed through the cash register service before anything
 * else is stored, then prepays and all transactions are saved and a non-fiscal prepay cheque may
 * be printed. CheckPrepayStatusAndGetCafeSessionForDeleting classifies where a prepay's session
 * stands and picks an open session on a local cash register.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using Brarovo.Common;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace Brarovo.CashServer.Services
{
	internal sealed partial class OrderService : ServiceBase, IOrderService
	{
		#region Implementation of IOrderService

		public void AddPrepays(
			IBaseOrderBuilder orderBuilder,
			ICafeSession cafeSession,
			IReadOnlyCollection<IPaymentItem> items,
			IAuthData authData,
			ILockedObjectsToken token,
			ICashDrawer externalCashDrawer,
			Action<string> changeProgressBarMessage,
			ChequeAdditionalInfo chequeAdditionalInfo,
			TaxationSystem taxationSystem,
			OrganizationDetailsInfo organizationDetails,
			Guid? guestId,
			Boolean preferDetailed,
			IReadOnlyCollection<IAppliedDiscountItem> discounts,
			IOrderPrices orderPrices,
			IOrderTaxes orderTaxes,
			CallerDeterminator determinator,
			Boolean suggestRepeatOnError)
		{
			if (orderBuilder == null)
			{
				throw new ArgumentNullException(nameof(orderBuilder));
			}

			var user = authData.User;
			var cashRegister = cafeSession.CashRegister;

			// Set before the save below, so the stored order carries this register id even if a
			// later step throws.
			orderBuilder.CashRegisterIdPrepayFailed = cashRegister.Id;

			// chequeAdditionalInfo актуален только на момент вызова этой функции и никогда не обновляется
			if (orderBuilder.ChequeAdditionalInfo == null)
			{
				orderBuilder.ChequeAdditionalInfo = chequeAdditionalInfo;
			}

			// The order is saved before any transaction is built, so storage.Get further down
			// finds it.
			orderBuilder.ToBaseOrder().Save(token);

			var fiscalPaymentGuids = new List<Guid>();
			var fiscalPrepayTransactions = new List<IOrderPrepayTransaction>();
			var nonFiscalPrepayTransactions = new List<IOrderPrepayTransaction>();

			foreach (var item in items)
			{
				var info = new OrderPrepayInfo(
					DateTime.Now,
					orderBuilder,
					item.Type,
					item.Sum,
					cafeSession.Id,
					cafeSession.Number,
					item.Type.PrintCheque,
					false,
					authData,
					user,
					externalCashDrawer,
					item.CurrencyInfo);

				var transaction = info.PaymentType.CreatePrepayTransaction(info, item, cashRegister);

				// Items that are not approved still get a transaction, and it is saved later, but
				// it is not completed here.
				if (item.Status == PaymentItemStatus.Approved)
				{
					item.CompleteOrderTransaction(transaction);
				}

				// Externally fiscalized items go to the non-fiscal list, so they are saved but not
				// printed on the fiscal cheque again. A fiscal discount item throws after the
				// order was already saved, but before anything is printed or any prepay is stored.
				if (info.IsFiscal && !item.IsFiscalizedExternally)
				{
					fiscalPaymentGuids.Add(item.Id);
					fiscalPrepayTransactions.Add(transaction);

					if (item.IsDiscount())
					{
						throw new InvalidOperationException(
							$"Fiscal prepay (id={item.Id}, sum={item.Sum}) of payment type {item.Type.Name} ({item.Type.Id}) " +
							$"for order #{orderBuilder.Number} ({orderBuilder.Id}) cannot be processed or fiscalized as discount.");
					}
				}
				else
				{
					nonFiscalPrepayTransactions.Add(transaction);
				}
			}

			var storage = _serviceProvider.GetService<IEntitiesManager>().FrontEntities;

			if (Services.ApiExtensions.Notifications.HasBeforeDoChequeHandlers)
			{
				Log.Debug($"{nameof(AddPrepays)} call {nameof(Api.INotificationsProvider.OnBeforeDoCheque)} " +
						  $"for order #{orderBuilder.Number} ({orderBuilder.Id}).");

				// Handlers return blocking messages and may replace the order entity in storage.
				var messages = Services.ApiExtensions.Notifications.OnBeforeDoCheque(orderBuilder.Id, items, token, changeProgressBarMessage);

				var order = storage.Get<IBaseOrderEntity>(orderBuilder.Id);

				// A different instance in storage means a handler replaced the order. The builder
				// is refreshed and prices, discounts and taxes are recomputed so the fiscal cheque
				// uses them. This happens even when the messages below then block the operation.
				if (!ReferenceEquals(order, orderBuilder.ToBaseOrder()))
				{
					orderBuilder.Update(order);

#pragma warning disable CS0618 // Type or member is obsolete
					orderPrices = _serviceProvider.GetService<IPriceListService>().CalculateOrGetFixedPriceInfos(orderBuilder);
					discounts = _serviceProvider.GetService<IDiscountService>().ApplyOrGetFixedDiscountsIncludingZeros(orderBuilder, orderPrices).ToList();
					orderTaxes = Services.PriceList.CalculateOrGetFixedTaxInfos(orderBuilder, orderPrices, discounts);
#pragma warning restore CS0618 // Type or member is obsolete
				}

				// Any message blocks the operation. The messages are joined with new lines into
				// one exception, and no prepay is printed or saved.
				if (messages.Count > 0)
				{
					var message = messages.Join(Environment.NewLine);

					Log.Warn($"Block {nameof(AddPrepays)} operation for order #{orderBuilder.Number} ({orderBuilder.Id}): “{message}”.");

					throw new BeforeDoChequeOperationException(message);
				}
			}

			var cashRegisterService = _serviceProvider.GetService<ICashRegisterService>();

			if (fiscalPrepayTransactions.Any())
			{
				// The discount items passed here come from all items. Fiscal discount items have
				// already thrown above, so only non-fiscal ones remain.
				var result = cashRegisterService.PrintPrepays(
					cashRegister,
					orderBuilder,
					fiscalPrepayTransactions,
					fiscalPaymentGuids,
					items.Where(i => i.IsDiscount()).ToList(),
					user,
					changeProgressBarMessage,
					chequeAdditionalInfo,
					taxationSystem,
					organizationDetails,
					guestId,
					preferDetailed,
					discounts,
					orderPrices,
					orderTaxes,
					token,
					determinator,
					suggestRepeatOnError);

				// A failed print throws before SavePrepays, so no prepay record is left for an
				// unprinted fiscal payment.
				if (!result.Success)
				{
					throw new BrarovoException(result.Message);
				}

#pragma warning disable CS0618 // Type or member is obsolete
				// Printing may have replaced the stored order, so the builder is re-synced the
				// same way as after the handlers.
				var updatedOrder = storage.Get<IBaseOrderEntity>(orderBuilder.Id);
#pragma warning restore CS0618 // Type or member is obsolete

				if (!ReferenceEquals(updatedOrder, orderBuilder.ToBaseOrder()))
				{
					orderBuilder.Update(updatedOrder);
				}

				if (result is CashRegisterResult crResult && crResult.HaveDocument)
				{
					orderBuilder.FiscalChequeNumbers.Add(crResult.DocumentNumber);
				}

				if (result is CashRegisterResult cashRegisterResult
					&& cashRegisterResult.HaveSaleNumber)
				{
					// The sale number is stored against every fiscal payment id of this cheque.
					cashRegisterService.SaveCashRegisterResultData(
						cafeSession.Id,
						fiscalPaymentGuids.ToArray(),
						cashRegisterResult.SaleNumber);
				}

				// The sum covers only fiscal transactions. For example, fiscal 300 and 200 plus
				// non-fiscal 100 gives 500. The last argument is null when the result is not a
				// CashRegisterResult.
				cashRegisterService.ProcessChequeAdditionalInfo(
					fiscalPrepayTransactions.Sum(i => i.Sum),
					chequeAdditionalInfo,
					cashRegister,
					authData.User,
					result as CashRegisterResult);
			}

			SavePrepays(orderBuilder, cafeSession, items, user, token);

			// Fiscal transactions are passed first, then non-fiscal ones.
			SavePrepayTransactions(
				fiscalPrepayTransactions.Concat(nonFiscalPrepayTransactions).ToList(),
				cafeSession,
				_serviceProvider);

			// No prepay cheque is printed when a guest id is given. Otherwise one is printed if
			// any non-fiscal transaction exists, the driver is virtual, or the register is set to
			// print it. It lists every item, fiscal ones included.
			if (!guestId.HasValue)
			{
				if (nonFiscalPrepayTransactions.Any() || cashRegister.Driver.IsVirtual() || cashRegister.GetPrintNonFiscalPrepayCheque())
				{
					PrintManager.PrintPrepayCheque(
						user,
						cashRegister,
						orderBuilder,
						items
							.Select(item => (
								sum: item.Sum,
								type: item.Type,
								currencyInfo: item.CurrencyInfo,
								comment: item.Comment))
							.ToList());
				}
			}
		}

		public (PrepayStatus, ICafeSession) CheckPrepayStatusAndGetCafeSessionForDeleting(Guid prepaySessionId, ICashRegister prepayCashRegister)
		{
			var storage = _serviceProvider.GetService<IEntitiesManager>().FrontEntities;
			var cafeSession = storage.TryGet<ICafeSession>(prepaySessionId);
			// A missing session is allowed, but an existing one must belong to the given register.
			if (cafeSession != null && cafeSession.CashRegister != prepayCashRegister)
			{
				throw new ArgumentException($"prepayCafeSession.CashRegister ({cafeSession.CashRegister.Number}: {cafeSession.CashRegister.FriendlyName}) must be equal to prepayCashRegister ({prepayCashRegister.Number}: {prepayCashRegister.FriendlyName})");
			}
			var cafeSessionService = _serviceProvider.GetService<ICafeSessionService>();
			// A missing or closed session counts as closed. An open session counts as local if it
			// is among the not-closed sessions this service returns, otherwise it belongs to
			// another terminal.
			var prepayStatus =
				cafeSession == null || cafeSession.IsClosed
				? PrepayStatus.PrepaidInClosedCafeSession
				: cafeSessionService.GetNotClosedSessions().Contains(cafeSession)
				  ? PrepayStatus.PrepaidInActiveCafeSessionOnLocalTerminal
				  : PrepayStatus.PrepaidInActiveCafeSessionOnAnotherTerminal;

			var localDevices = _serviceProvider.GetService<ILocalDevicesService>();
			switch (prepayStatus)
			{
				case PrepayStatus.PrepaidInActiveCafeSessionOnLocalTerminal:
					// The prepay's own open session is used directly.
					return (prepayStatus, cafeSession);

				case PrepayStatus.PrepaidInActiveCafeSessionOnAnotherTerminal:
				case PrepayStatus.PrepaidInClosedCafeSession:

					// Candidates are tried in this order: the prepay register if it is local, then
					// the default register if it differs, then the remaining local registers. For
					// example, with local A, B, C, default B and prepay register A, the order is
					// A, B, C. With prepay register X, which is not local, it is B, A, C.
					var aimedCashRegisters = Enumerable.Empty<ICashRegister>();
					if (localDevices.CashRegisters.Contains(prepayCashRegister))
					{
						aimedCashRegisters = prepayCashRegister.AsSequence();
					}
					if (localDevices.DefaultCashRegister != null && localDevices.DefaultCashRegister != prepayCashRegister)
					{
						aimedCashRegisters = aimedCashRegisters.ContinueWith(localDevices.DefaultCashRegister);
					}
					aimedCashRegisters = aimedCashRegisters.Concat(localDevices.CashRegisters.Except(new[] { prepayCashRegister, localDevices.DefaultCashRegister }));

					// The join keeps the register order, so this picks the open session of the
					// earliest candidate register, or null if none is open.
					var createdCafeSession =
						(from cr in aimedCashRegisters
						 join session in cafeSessionService.GetNotClosedSessions()
						 on cr.Id equals session.CashRegister.Id
						 select session).FirstOrDefault();

					return (prepayStatus, createdCafeSession);

				default:
					// Any other status value throws.
					throw new UnsupportedEnumValueException<PrepayStatus>(prepayStatus);
			}
		}

		#endregion
	}
}
