using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using IpcServiceFramework;
using Brarovo.CashServer.Configs;
using Brarovo.CashServer.Configs.Small;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Deliveries.Statuses;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Services.LegacyApi;
using Brarovo.CashServer.Services.Migrations;
using Brarovo.CashServer.Services.Processors.FiscalReceiptPrinters;
using Brarovo.Common.Lib;
using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Ipc;
using Brarovo.CashServer.Services.Configs.Cooking;
using Brarovo.Common;
using Brarovo.Framework.Common.ApiExtensions;
using IxteMex.Api.Extensions;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace Brarovo.CashServer.Services
{
	internal sealed partial class OrderService : ServiceBase, IOrderService
	{
		// Built from OrderService.cs (the local devices' default cash register).
#if REPEAT_OF_ORDERSERVICE_DEFAULTCASHREGISTER
		private static ICashRegister DefaultCashRegister => ServiceBase.Services.MainCash.DefaultCashRegister;
#endif

		public IReadOnlyCollection<IChoiceBindingEntry> DeletePrintedModifiers(IBaseOrderBuilder orderBuilder,
		                                                                       IEnumerable<IChoiceBindingEntryBuilder> modifiers,
		                                                                       IRootOrderItemBuilder parent, IOrderDeletionMethod deletionMethod, IUser cashier, IAuthData authData,
		                                                                       string cause, decimal penalty, string comment)
		{
			if (orderBuilder == null)
			{
				throw new ArgumentNullException(nameof(orderBuilder));
			}

			// Only the null check on orderBuilder is explicit; a null parent throws
			// NullReferenceException here, and a root item without a print time is rejected
			// because stock returns below use parent.PrintTime.Value.
			if (parent.PrintTime == null)
			{
				throw new ArgumentException("Root order item hasn't been printed.");
			}

			Log.Debug("Deleting printed modifiers");

			IOrderPrices orderPrices = ServiceBase.Services.PriceList.CalculateOrGetFixedPriceInfos(orderBuilder);

			var deletedModifiers = new List<IChoiceBindingEntry>();
			List<BaseOrderEntryForEvent> deletedItemsForEvents;

			// When extension handlers are subscribed they may veto the partial removal. Any
			// returned error aborts before deletion methods are assigned, so nothing is marked
			// deleted, charged or returned to stock.
			if (ServiceBase.Services.ApiExtensions.Notifications.HasPartialOrderItemsRemovalTypeSelectedHandlers)
			{
				var itemErrors = ServiceBase.Services.ApiExtensions.Notifications.OnPartialOrderItemsRemovalTypeSelected(orderBuilder.Id,
				                                                                                                          modifiers
					                                                                                                          .Select(z => (z.Id,
					                                                                                                                       z.Amount))
					                                                                                                          .ToList(),
				                                                                                                          deletionMethod.RemovalType
					                                                                                                          .Id);

				if (itemErrors.Any())
				{
					string errorsAsString = itemErrors.Join(Environment.NewLine);

					Log.Error($"Error occured on {nameof(DeletePrintedModifiers)} operation, {nameof(ServiceBase.Services.ApiExtensions.Notifications.OnPartialOrderItemsRemovalTypeSelected)} for order #{orderBuilder.Number} ({orderBuilder.Id}): “{errorsAsString}”.");

					// On a veto the requested modifiers are still handed back as they are, so the
					// caller cannot tell a veto from a success by the returned collection alone;
					// the error is only logged.
					deletedModifiers.AddRange(modifiers);

					return deletedModifiers;
				}
			}

			// The deletion method is assigned before taking the snapshot so each returned entry
			// carries it.
			foreach (IChoiceBindingEntryBuilder m in modifiers)
			{
				m.DeletionMethod = deletionMethod;
				deletedModifiers.Add(m.ToChoiceBindingEntry());
			}

			// The sum uses prices calculated before deletion, so each modifier is costed at its
			// price in the order, e.g. two modifiers at 30 and 45 pass 75. The removal type name
			// is appended to the cause text.
			deletionMethod.Delete(sum: deletedModifiers.Sum(m => orderPrices[m].Cost),
			                      cashier: cashier,
			                      auth: authData,
			                      cause: cause + deletionMethod.Name);

			Log.Debug("Deleting printed modifiers successfully completed");

			deletedItemsForEvents = deletedModifiers.Select(item => Tuples.Pair((IDishOrderEntry) item, (IProductSize) null)).CastForEvents(orderPrices).ToList();
			ServiceBase.Services.FrontEvents.FireDeletedPrintedItems(orderBuilder, deletedItemsForEvents, cause, deletionMethod, penalty, authData.User, comment);

			// Stock is returned and the stop list adjusted only when the method does not write the
			// goods off; a write-off leaves amounts untouched.
			if (!deletionMethod.ShouldWriteoff)
			{
				List<Triplet<IProduct, IProductSize, decimal>> productsFromDeletedItems =
					deletedModifiers.Select(entry => new Triplet<IProduct, IProductSize, decimal>(entry.Dish, null, entry.Amount)).ToList();

				if (productsFromDeletedItems.Count > 0)
				{
					ServiceBase.Services.StopList.ChangeProductsAmount(productsFromDeletedItems);
				}

				// Every modifier is returned against the root item's print time, not its own.
				ServiceBase.Services.ProductStocks.ReturnProducts(deletedModifiers.Select(m => Tuples.Pair((IDishOrderEntry)m, parent.PrintTime.Value)));
			}

			return deletedModifiers;
		}

		public void DeleteAndUnprocess(IRootOrderItemBuilder orderItem, IBaseOrderBuilder orderBuilder, IOrderDeletionMethod method, ILockedObjectsToken token)
		{
			if (method == null)
			{
				throw new ArgumentNullException(nameof(method));
			}

			if (orderItem.PrintTime == null)
			{
				throw new ArgumentException("Order item hasn't been printed.");
			}

			// A service item is cancelled through its payment processor first. If cancellation
			// throws, its previous status is restored before rethrowing, so a failed cancel never
			// leaves it in an intermediate state and no deletion method is set.
			IServiceOrderItemBuilder serviceOrderItemBuilder = orderItem as IServiceOrderItemBuilder;
			if (serviceOrderItemBuilder != null)
			{
				ServiceOrderItemState prevState = serviceOrderItemBuilder.Status;

				try
				{
					ServiceBase.Services.PaymentActions.GetServiceOrderItemProcessor(serviceOrderItemBuilder.Data)
					           .Cancel(serviceOrderItemBuilder, orderBuilder, token);
				}
				catch (BrarovoException)
				{
					ServiceBase.Services.PaymentActions.GetServiceOrderItemProcessor(serviceOrderItemBuilder.Data).SetStatus(serviceOrderItemBuilder, orderBuilder, prevState, token);
					throw;
				}
			}

			ICookingOrderItemBuilder cookingOrderItemBuilder = orderItem as ICookingOrderItemBuilder;
			if (cookingOrderItemBuilder != null)
			{
				// An existing comment is replaced with a new one built as deleted, so only live
				// comments get this treatment.
				if (cookingOrderItemBuilder.Comment != null && !cookingOrderItemBuilder.Comment.Deleted)
				{
					cookingOrderItemBuilder.Comment = GetNewProductOrderItemComment(cookingOrderItemBuilder.Comment.Comment, true);
				}

				if (cookingOrderItemBuilder.HasMix)
				{
					cookingOrderItemBuilder.MixDeleted = true;
				}

				// All included choice entries inherit the deletion method along with the cooking
				// item itself.
				foreach (IChoiceBindingEntryBuilder choiceForDeletion in orderItem.WithIncludedChildren().OfType<IChoiceBindingEntryBuilder>())
				{
					choiceForDeletion.DeletionMethod = method;
				}
			}

			// Service items get a no-write-off method built from the first non-deleted removal
			// type valid for returning products, keeping the caller's comment; if no such type
			// exists the caller's method is used unchanged.
			if (orderItem.IsService())
			{
				IRemovalType removalType = ServiceBase.Services.ServerEntities.GetAllNotDeleted<IRemovalType>()
				                                     .FirstOrDefault(type => type.IsValidForReturnProducts(false));
				var newMethod = removalType != null
					                ? ServiceFactory.Instance.Orders.CreateNowriteoffDeletionMethod(removalType, method.Comment)
					                : method;
				orderItem.DeletionMethod = newMethod;
			}
			else
			{
				orderItem.DeletionMethod = method;
			}

			// Discount entries bound to the item or any of its children are dropped so discounts
			// are not applied to deleted positions.
			ServiceBase.Services.Discounts.RemoveApplicableEntries(orderBuilder, orderItem.WithAllChildren().Select(x => x.Id).ToList());
		}

		/// <summary>
		/// Unlike SetConfirmedResultSums, only entries whose bill was cancelled without
		/// confirmation are recalculated. Rounding discounts are excluded from the sums in both
		/// methods.
		/// </summary>
		public void RecalculateConfirmedResultSums(IBaseOrderBuilder order)
		{
			IOrderPrices prices = ServiceBase.Services.PriceList.CalculateOrGetFixedPriceInfos(order);
			var discounts = ServiceBase.Services.Discounts.ApplyOrGetFixedDiscounts(order, prices)
			                          .Where(discount => !discount.IsRoundDiscount())
			                          .ToList();
			IOrderTaxes taxes = ServiceBase.Services.PriceList.CalculateOrGetFixedTaxInfos(order, prices, discounts);

			foreach (IDishOrderEntryBuilder entry in GetIncludedEntries(order).Where(entry => entry.BillCancelledWithoutConfirmation()))
			{
				entry.ConfirmedResultSum = GetOrderEntryResultSum(entry, order, prices, discounts, taxes);
			}
		}

		private void SetConfirmedResultSums(IBaseOrderBuilder order)
		{
			IOrderPrices prices = ServiceBase.Services.PriceList.CalculateOrGetFixedPriceInfos(order);
			var discounts = ServiceBase.Services.Discounts.ApplyOrGetFixedDiscounts(order, prices)
			                          .Where(discount => !discount.IsRoundDiscount())
			                          .ToList();
			IOrderTaxes taxes = ServiceBase.Services.PriceList.CalculateOrGetFixedTaxInfos(order, prices, discounts);

			foreach (IDishOrderEntryBuilder entry in GetIncludedEntries(order))
			{
				entry.ConfirmedResultSum = GetOrderEntryResultSum(entry, order, prices, discounts, taxes);
			}
		}

		/// <summary>
		/// Clears the stored sum only on entries that qualify for recalculation, across each item
		/// and all its children; other entries keep their confirmed sums.
		/// </summary>
		public void ResetConfirmedResultSums(IEnumerable<IRootOrderItemBuilder> itemsToReset)
		{
			var itemsWasResult = (from existingItem in itemsToReset
			                      from entry in existingItem.WithAllChildren()
			                      where entry.BillCancelledWithoutConfirmation()
			                      select entry).ToList();

			foreach (IDishOrderEntryBuilder entry in itemsWasResult)
			{
				entry.ConfirmedResultSum = null;
			}
		}

		public IOrderDeletionMethod CreateUserDeletionMethod(IRemovalType removalType, string comment, IGroup @group, IUser user)
		{
			return new Brarovo.CashServer.Data.UserDeletionMethod(removalType, user, @group, comment);
		}

		public IOrderDeletionMethod CreateCafeDeletionMethod(IRemovalType removalType, string comment)
		{
			return new Brarovo.CashServer.Data.CafeDeletionMethod(removalType, comment);
		}

		public IOrderDeletionMethod CreateNowriteoffDeletionMethod(IRemovalType removalType, string comment)
		{
			return new Brarovo.CashServer.Data.NowriteoffDeletionMethod(removalType, comment);
		}

		/// <summary>
		/// Returns one payment info per split. An empty result means the order lock could not be
		/// taken, not that there is nothing to pay.
		/// </summary>
		public IReadOnlyCollection<OrderPaymentInfo> GetOrdersList(IBaseOrderBuilder orderBuilder, IUser cashier, ICashRegister defaultCashRegister, bool canSplit, ILockedObjectsToken token, CallerDeterminator determinator = null, ICashRegister cashRegisterForReturnCheque = null)
		{
			if (orderBuilder == null)
			{
				throw new ArgumentNullException(nameof(orderBuilder));
			}

			if (cashier == null)
			{
				throw new ArgumentNullException(nameof(cashier));
			}

			if (token == null)
			{
				throw new ArgumentNullException(nameof(token));
			}

			// Without splitting a cash register is mandatory, since the single split needs one.
			if (!canSplit && defaultCashRegister == null)
			{
				throw new ArgumentNullException(nameof(defaultCashRegister));
			}

			if (canSplit)
			{
				// With splitting allowed, the order is split when no register is given and the
				// config requires splitting, when several taxation systems are configured, or when
				// the register supports buy cheques. A null defaultCashRegister does not support
				// buy cheques.
				if (defaultCashRegister == null && ServiceBase.Services.Config.NeedSplitOrderBetweenCashRegisters ||
				    ServiceBase.Services.Config.Group.Current.IsMultiTaxationSystemsConfiguration() ||
				    defaultCashRegister.IsBuyChequeSupported())
				{
					return SplitOrderBetweenCashRegistersAndTaxationSystems(orderBuilder, cashier, token, determinator, defaultCashRegister,
					                                                        cashRegisterForReturnCheque);
				}
			}
			// The lock is taken only on the non-split path; the split path handles locking itself.
			ILockHolder<IBaseOrderEntity> lockHolder = orderBuilder.ToBaseOrder().GetLock(token, true);
			if (!lockHolder.IsSuccessLock)
			{
				return Array.Empty<OrderPaymentInfo>();
			}

			// [RESTODEV-965]
			bool calculateOnMainTerminal = ServiceBase.Services.LocalDevices.FiscalizeOnMainTerminalInstead;

			// When fiscalizing on the main terminal, both taxation systems and the register come
			// from the main terminal's default register instead of the given one.
			IReadOnlyCollection<TaxationSystem> taxationSystems = GetOrderTaxationSystems(orderBuilder, calculateOnMainTerminal ? ServiceBase.Services.MainCash.DefaultCashRegister : null);
			ICashRegister order1CashRegister = calculateOnMainTerminal ? ServiceBase.Services.MainCash.DefaultCashRegister : defaultCashRegister;
			// Order-type fiscal group override replaces the chosen register when the order has a
			// type.
			if (ServiceBase.Services.Config.Group.Current.AllowFiscalGroupOverride == FiscalGroupOverrideType.ORDER_TYPE && orderBuilder.OrderType != null)
			{
				order1CashRegister = calculateOnMainTerminal ? ServiceBase.Services.Config.Group.Current.GetCashRegisterFromMainTerminalByOrderType(orderBuilder.OrderType)
					                     : ServiceBase.Services.Config.Group.Current.GetCashRegisterByOrderType(orderBuilder.OrderType);
			}
			// A taxation system is fixed on the split only when exactly one applies; zero or
			// several leave it null.
			var split1 = new OrderSplitInfo(order1CashRegister, taxationSystems.Count == 1 ? taxationSystems.Single() : null);
			return new List<OrderPaymentInfo>
			       {
				       new OrderPaymentInfo(orderBuilder, split1, lockHolder)
			       };
		}

		public bool DoesOrderHaveProcessedPayments(IBaseOrder order)
		{
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}

			// Removed payments count as processed, as do external payments processed outside.
			return order.GetPaymentItems().Any(pi => pi.Status.In(PaymentItemStatus.Processed, PaymentItemStatus.Removed) || (pi.IsExternal && pi.IsProcessedExternally));
		}

		public bool DoesOrderHaveOnlyUnprocessedPayments(IBaseOrder order)
		{
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}

			List<IPaymentItem> paymentItems = order.GetPaymentItems().ToList();
			// An order with no payment items returns false here, so this is not the negation of
			// DoesOrderHaveProcessedPayments.
			return paymentItems.Count > 0 && paymentItems.All(pi => pi.Status == PaymentItemStatus.New);
		}

		private bool TryPrintFiscalChequeBeforePaymentForSingleOrder(IBaseOrderBuilder order, ICashRegister cashRegister, IUser cashier,
		                                                             ILockedObjectsToken token, IPermissionChecker permissionChecker, IBackgroundRunner backgroundRunner,
		                                                             CallerDeterminator determinator, bool needHideOnCashRegister,
		                                                             ChequeAdditionalInfo chequeAdditionalInfo, TaxationSystem taxationSystem, bool suggestRepeatOnError, DateTime? closeTime = null, bool printNeeded = false, bool isPaymentTypeFastReplacement = false)
		{
			// A null session usage means other cash operations hold the register; the method gives
			// up with false instead of waiting. The usage is held until printing finishes.
			using (IDisposable cafeSessionUsage = ServiceBase.Services.CafeSessions.TryUseCafeSession(cashRegister))
			{
				if (cafeSessionUsage == null)
				{
					Log.WarnFormat(
						"Cannot print fiscal cheque before payment for single order because some cash operations are blocking the cash register “{0}”.",
						cashRegister);
					return false;
				}

				ICafeSession session = ServiceBase.Services.CafeSessions[cashRegister];

				// Only fixed prices, discounts and taxes are used, so the receipt matches the
				// amounts already fixed on the order rather than a fresh calculation.
				IOrderPrices orderPrices = ServiceBase.Services.PriceList.GetFixedOrderPrices(order);
				IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts = order.Discounts.FixedAppliedDiscounts;
				IOrderTaxes orderTaxes = ServiceBase.Services.PriceList.GetFixedOrderTaxes(order, orderPrices, appliedDiscounts);

				IOrderCloseParameters closeParameters = GetCloseParameters(cashier, order, session, null, needHideOnCashRegister, deliveryCancellation: null, needOpenDrawer: true,
				                                                           chequeAdditionalInfo: chequeAdditionalInfo, taxationSystem: taxationSystem,
				                                                           orderPrices: orderPrices, orderTaxes: orderTaxes, closeTime: closeTime);

				try
				{
					return PrintFiscalChequeBeforePaymentOrder(order, session, closeParameters, token, permissionChecker, backgroundRunner, determinator, suggestRepeatOnError, printNeeded, isPaymentTypeFastReplacement);
				}
				catch (BrarovoException exc)
				{
					Log.Error("Print fiscal cheque before payment for single order " + order.ToLogString() + " failed.", exc);
					throw;
				}
			}
		}
	}
}
