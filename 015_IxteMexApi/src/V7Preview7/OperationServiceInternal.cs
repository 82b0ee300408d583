/*
 * Exposes host cash-server features to plugins through the V7Preview7 API. It registers plugin
 * buttons on several screens, status bar items, a payment-screen navigation subscription and a
 * custom rounding handler, and returns disposables that tie each registration to its lifetime.
 * When a host callback fires, host entities are converted to API objects with a Projector. Lock
 * info is wrapped in a PluginOperationService whose lock holder cannot release the lock. A
 * PluginViewManager is also created and disposed around each plugin callback. Failures inside
 * plugin callbacks are captured and rethrown on the calling thread, logged and replaced with an
 * empty result, or mapped to API exceptions, depending on the operation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Runtime.ExceptionServices;
using log4net;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using IxteMex.Api.Common;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Settings;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.OperationContexts;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.UI;
using IxteMex.Api.V7Preview7.Data;
using IAllergenGroup = Brarovo.CashServer.Services.Data.IAllergenGroup;
using IBaseOrderBuilder = Brarovo.CashServer.Services.EntityBuilders.Orders.IBaseOrderBuilder;
using IBaseOrderEntity = Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity;
using IDeliveryOrder = Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder;
using IPointOfSale = IxteMex.Api.Data.Organization.IPointOfSale;
using SmsSendingResultDto = IxteMex.Api.Data.DataTransferObjects.SmsSendingResultDto;

namespace IxteMex.Api.V7Preview7 {
    [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
        /// <summary>
        /// One logger shared by every instance, used for the wait tracing in TryEditCurrentOrder
        /// and the rounding handler warnings.
        /// </summary>
        private static readonly ILog Log = LogFactory.Instance.GetLogger<OperationServiceInternal>();

        /// <exception cref="ArgumentNullException"><paramref name="orderRootItem"/> is <see langword="null"/>.</exception>
        private static IEnumerable<IAllergenGroup> GetAllergenGroupsByOrderRootItem([NotNull] IOrderRootItem orderRootItem) {
            // Builds the set of product ids for the item and its modifiers, then asks the allergen
            // service once for all of them; item kinds other than product and compound items get
            // an empty result.
            if (orderRootItem == null)
                throw new ArgumentNullException(nameof(orderRootItem));
            if (orderRootItem is IOrderProductItem regularItem) {
                // The item's own product is put first and duplicates are removed, so product A
                // with modifiers B and A queries [A, B].
                var productIds = regularItem.AssignedModifiers.Select(m => m.Product.Id).StartWith(regularItem.Product.Id).Distinct().ToArray();
                return Services.AllergenGroup.GetAllergenGroupsForProducts(productIds);

            }
            if (orderRootItem is IOrderCompoundItem compoundItem) {
                var modifierIds = new List<Guid>();
                // Compound items add the primary component's product and modifiers, then the
                // optional secondary component's, then the common modifiers; despite its name, the
                // list holds component product ids too.
                var primaryComponentId = compoundItem.PrimaryComponent.Product.Id;
                var primaryComponentModifierIds = compoundItem.PrimaryComponent.Modifiers.Select(m => m.Product.Id);
                modifierIds.Add(primaryComponentId);
                modifierIds.AddRange(primaryComponentModifierIds);
                // A null secondary component means a single-component item, so only the primary
                // and common parts are used.
                if (compoundItem.SecondaryComponent != null) {
                    var secondaryComponentId = compoundItem.SecondaryComponent.Product.Id;
                    var secondaryComponentModifierIds = compoundItem.SecondaryComponent.Modifiers.Select(m => m.Product.Id);
                    modifierIds.Add(secondaryComponentId);
                    modifierIds.AddRange(secondaryComponentModifierIds);
                }

                var commonComponentModifierIds = compoundItem.CommonModifiers.Select(m => m.Product.Id);
                modifierIds.AddRange(commonComponentModifierIds);
                // Distinct drops ids that appear in more than one part, such as the same modifier
                // on both halves.
                return Services.AllergenGroup.GetAllergenGroupsForProducts(modifierIds.Distinct().ToArray());
            }
            return Array.Empty<IAllergenGroup>();
        }

        /// <summary>
        /// Thin pass-through to the allergen service for callers that already have product ids.
        /// </summary>
        private static IEnumerable<IAllergenGroup> GetAllergenGroupsByProductIds(Guid[] productIds) {
            return Services.AllergenGroup.GetAllergenGroupsForProducts(productIds);
        }

        /// <exception cref="OperationCanceledException">Execution interrupted at request of the final user.</exception>
        private void TryEditCurrentOrder(Action<(IOrder order, IOperationService operationService, IViewManager viewManager)> callback) {
            // The host runs the delegate below, so an exception thrown by the plugin callback is
            // captured here; ExceptionDispatchInfo keeps the original stack trace when it is
            // rethrown later on this thread.
            ExceptionDispatchInfo? exceptionFromCallback = null;
            // The host hands over the order, its lock info and a change-message object, and
            // returns either a task to wait on or null.
            var task = ServiceProviderFactory.Integrations.ScreenHandlers.OnCurrentOrderEdit((order, lockInfo, changeMessage) => {
                try {
                    // The operation service and view manager live only for the callback. The lock
                    // holder is wrapped so that disposing it does nothing and the edit screen's
                    // lock stays in place.
                    using (var operationService = new PluginOperationService(lockInfo, new UnreleasableLockHolder(lockInfo.LockHolder)))
                    using (var viewManager = new PluginViewManager(changeMessage))
                        callback((new Projector().CreateFrom(order), operationService, viewManager));
                }
                catch (Exception e) {
                    exceptionFromCallback = ExceptionDispatchInfo.Capture(e);
                }
            });

            // With no task there is nothing to wait for, so only an exception already captured
            // from the callback is rethrown.
            if (task == null) {
                exceptionFromCallback?.Throw();
            } else {
                try {
                    Log.Debug($"Begin waiting the order edit screen to execute “{plugin.Name}” plugin's callback for {nameof(TryEditCurrentOrder)} operation");
                    // Blocks until the edit screen finishes; Wait reports cancellation and faults
                    // as an AggregateException.
                    task.Wait();
                    Log.Debug($"End waiting the order edit screen to execute “{plugin.Name}” plugin's callback for {nameof(TryEditCurrentOrder)} operation");
                    // Rethrown after the wait so the plugin sees its own exception; it passes
                    // through the catch below unless it is itself an AggregateException.
                    exceptionFromCallback?.Throw();
                } catch (AggregateException ae) {
                    // A cancelled task means the user interrupted the screen, which callers
                    // receive as OperationCanceledException.
                    if (task.IsCanceled) {
                        Log.Debug($"Canceled waiting the order edit screen to execute “{plugin.Name}” plugin's callback for {nameof(TryEditCurrentOrder)} operation");
                        throw new OperationCanceledException();
                    }
                    Log.Error($"Failed waiting the order edit screen to execute “{plugin.Name}” plugin's callback for {nameof(TryEditCurrentOrder)} operation: {ae}");
                    // Any other failure is logged and the original AggregateException is rethrown
                    // unchanged.
                    throw;
                }
            }
        }

        /// <exception cref="ArgumentNullException"><paramref name="phone"/> or <paramref name="message"/> is <see langword="null"/>.</exception>
        /// <exception cref="ServerConnectionException">Failed to connect to server.</exception>
        private SmsSendingResultDto SendDeliverySms([NotNull] string phone, [NotNull] string message, int orderNumber,
            [NotNull] IDeliveryOrder deliveryOrder) {
            // Only phone and message are checked here; deliveryOrder is used directly below.
            if (phone == null)
                throw new ArgumentNullException(nameof(phone));
            if (message == null)
                throw new ArgumentNullException(nameof(message));

            // Invariant culture keeps the number free of locale formatting, e.g. 1234 becomes
            // "1234". The same text is sent as both the order number and the identity number.
            var orderNumberText = orderNumber.ToString(System.Globalization.CultureInfo.InvariantCulture);
            var delivery = deliveryOrder.Delivery;

            try {
                // The full sum is computed inside the try block, so service exceptions from it are
                // handled in the same way as those from sending.
                var fullSum = Services.Orders.GetFullSum(deliveryOrder);
                // CallSync blocks until the SMS service replies.
                var result = ServiceClientFactory.SmsSendingService
                    .SendSms(new SmsSendingRequest(
                                 message: message,
                                 phone: phone,
                                 orderNumber: orderNumberText,
                                 orderIdentityNumber: orderNumberText,
                                 deliveryId: delivery.Id,
                                 deliveryStatus: delivery.Status.ToServerStatus(),
                                 orderSum: fullSum,
                                 comment: delivery.Comment,
                                 type: deliveryOrder.OrderType.Name,
                                 sourceKey: deliveryOrder.OriginName,
                                 skipSkipping: false))
                    .CallSync();

                // Only the error flag and text are copied to the API result.
                return new SmsSendingResultDto {
                    IsError = result.IsError,
                    ErrorText = result.ErrorText
                };
            } catch (BrarovoServiceConnectionException e) {
                throw new ServerConnectionException(e.Message);
            } catch (BrarovoServiceException e) {
                return new SmsSendingResultDto {
                    IsError = true,
                    ErrorText = e.Message
                };
            }
        }

        private IDisposable AddButtonToPluginsMenu(string caption, Action<(IViewManager viewManager, IReceiptPrinter receiptPrinter)> callback) {
            // The button is registered under the plugin's name. On each press, a printer and view
            // manager are created and disposed around the callback; the printer is built with a
            // null argument.
            return ServiceProviderFactory.Integrations.PluginsMenuButtons.AddLegacy(plugin.Name, caption, (_, changeMessage) => {
                using (var printer = new PluginPrinter(null))
                using (var viewManager = new PluginViewManager(changeMessage))
                    callback((viewManager, printer));
            }, null);
        }

        private IDisposable AddButtonToClosedOrderScreen(string caption,
                                                         Action<(IViewManager viewManager, IOrder order, ICashRegisterInfo cashRegister)> callback,
                                                         string? iconGeometry) {
            // The host passes the closed order in Item1 and the cash register in Item2; one
            // Projector converts both.
            return ServiceProviderFactory.Integrations.ClosedOrderScreenButtons.AddLegacy(
                plugin.Name,
                caption,
                (x, changeMessage) => {
                    var projector = new Projector();
                    using (var viewManager = new PluginViewManager(changeMessage))
                        callback((viewManager, projector.CreateFrom(x.Item1), projector.CreateFrom(x.Item2)));
                },
                iconGeometry);
        }

        private IDisposable AddButtonToProductsReturnScreen(string caption, Action<(IViewManager viewManager, Guid deliveryId, ICashRegisterInfo cashRegister)> callback) {
            // The delivery id is passed to the plugin as is; only the cash register needs
            // projecting.
            return ServiceProviderFactory.Integrations.ProductsReturnScreenButtons.AddLegacy(plugin.Name, caption, (x, changeMessage) => {
                using (var viewManager = new PluginViewManager(changeMessage))
                    callback((viewManager, x.Item1, new Projector().CreateFrom(x.Item2)));
            }, null);
        }

        private IDisposable AddButtonToOrderEditScreen(string caption,
                                                       Action<(IOrder order, IOperationService operationService, IViewManager viewManager)> callback,
                                                       string? iconGeometry) {
            return ServiceProviderFactory.Integrations.OrderEditScreenButtons.AddLegacy(
                plugin.Name,
                caption,
                (x, changeMessage) => {
                    // Unlike TryEditCurrentOrder, this operation service is not disposed here; its
                    // lock holder is the non-releasing wrapper, so the screen's lock is not
                    // released through it.
                    var operationService = new PluginOperationService(x.Item2, new UnreleasableLockHolder(x.Item2.LockHolder));
                    using (var viewManager = new PluginViewManager(changeMessage))
                        callback((new Projector().CreateFrom(x.Item1), operationService, viewManager));
                }, iconGeometry);
        }

        private IDisposable AddButtonToPaymentScreen(string caption,
                                                     Action<(IOrder order, IOperationService operationService, IViewManager viewManager)> callback,
                                                     string? iconGeometry) {
            // Add returns a pair; Item2 is the disposable that removes the button, and the button
            // id in Item1 is not needed for a plain button.
            return ServiceProviderFactory.Integrations.PaymentScreenButtons.Add(
                plugin.Name,
                caption,
                false,
                true,
                (x, _, changeMessage) => {
                    var operationService = new PluginOperationService(x.Item2, new UnreleasableLockHolder(x.Item2.LockHolder));
                    using (var viewManager = new PluginViewManager(changeMessage))
                        callback((new Projector().CreateFrom(x.Item1), operationService, viewManager));
                }, iconGeometry).Item2;
        }

        private IDisposable AddToggleButtonToPaymentScreen(Func<IOrder, ToggleButtonState> getStateCallback,
                                                           Func<(IOrder order, IOperationService operationService, IViewManager viewManager, ToggleButtonState state), ToggleButtonState> callback) {
            // Empty until Add returns. The navigation handler below captures this variable rather
            // than its value, so it reads the real id when the screen is later opened.
            var buttonId = Guid.Empty;
            var buttonHandle = ServiceProviderFactory.Integrations.PaymentScreenButtons.Add(
                plugin.Name,
                "",
                false,
                true,
                (x, buttonInfo, changeMessage) => {
                    var (order, lockInfo) = x;
                    // The host's current caption, check state and icon are wrapped into a
                    // ToggleButtonState for the plugin.
                    var (_, buttonCaption, isChecked, buttonIconGeometry) = buttonInfo;
                    var operationService = new PluginOperationService(lockInfo, new UnreleasableLockHolder(lockInfo.LockHolder));

                    using (var viewManager = new PluginViewManager(changeMessage))
                        callback((new Projector().CreateFrom(order), operationService, viewManager, new ToggleButtonState(buttonCaption, isChecked, buttonIconGeometry)));
                }, null);
            buttonId = buttonHandle.Item1;

            // Each time the payment screen is opened, the plugin computes the state for that
            // order, and the context applies it to this button.
            var navigatingSubscriptionHandle = SubscribeOnNavigatingToPaymentScreen(args => {
                var (order, _, _, viewManager, context) = args;

                context.SetButtonState(buttonId, getStateCallback(order));
            });
            
            // Disposing the result removes both the button and the navigation subscription.
            return new CompositeDisposable(
                buttonHandle.Item2,
                navigatingSubscriptionHandle);
        }

        /// <exception cref="ArgumentNullException"><paramref name="callback"/> is <see langword="null"/>.</exception>
        private CompositeDisposable SubscribeOnNavigatingToPaymentScreen(
            Action<(IOrder order, IPointOfSale pointOfSale, IOperationService operationService, IViewManager viewManager, INavigatingToPaymentScreenOperationContext context)> callback) {
            // The callback is wrapped in a RemotableAction before being handed to the
            // notifications provider, and subscribed under this plugin's identity.
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            var handler = new RemotableAction<
                (IOrder order, IPointOfSale pointOfSale, IOperationService operationService, IViewManager viewManager, INavigatingToPaymentScreenOperationContext context)>(callback);
            var unsubscriptionHandle = notificationsProvider.SubscribeOnNavigatingToPaymentScreen(handler, plugin);
            // CompositeDisposable disposes in the order added, so the subscription is cancelled
            // before the handler wrapper is disposed.
            return new CompositeDisposable(unsubscriptionHandle, handler);
        }

        private IDisposable AddStatusBarInfo(string text, bool isError, byte rank, double widthRate) {
            // Text is capped at 255 characters, so a 300-character message keeps its first 255;
            // null text throws here.
            if (text.Length > 255) {
                text = text.Substring(0, 255);
            }

            // Rank and width rate are passed to the host as given; the registered item is itself
            // the disposable returned to the plugin.
            var statusBarItem = Services.StatusBar.RegisterStatusBar(rank, widthRate);
            statusBarItem.ChangeStatus(text, isError);
            return statusBarItem;
        }

        /// <exception cref="InvalidOperationException">The program tries to register another one custom rounding handler.</exception>
        private IDisposable RegisterCustomRoundingHandler(Func<IOrder, decimal> handler) {
            // The host returns null when another rounding handler already holds the slot, which
            // becomes InvalidOperationException below.
            var reg = ServiceProviderFactory.Integrations.TryRegisterCustomRoundingHandler(
                tuple => {
                    var (order, orderPrices, discounts, _) = tuple;
                    // The host may pass a saved order entity or an order still being built;
                    // builders are converted with ToBaseOrder, and any other type fails the cast.
                    var baseOrder = order as IBaseOrderEntity ?? ((IBaseOrderBuilder)order).ToBaseOrder();
                    // Prices and discounts from the host are included, so the plugin sees the
                    // amounts being rounded.
                    var orderDto = new Projector().CreateFrom(baseOrder, orderPrices, discounts);
                    try {
                        return handler(orderDto);
                    }
                    catch (Exception e) {
                        // A throwing plugin is logged with the order number and id, and an empty
                        // Maybe is returned instead of letting the exception reach the host.
                        Log.Warn($"Custom rounding handler provided by plugin “{plugin.Name}” thrown an exception for order #{baseOrder.Number} ({baseOrder.Id}): {e}");
                        return Maybe<decimal>.Empty;
                    }
                },
                plugin.Name
            );
            return reg ?? throw new InvalidOperationException("Custom rounding handler has already been registered.");
        }

        /// <summary>
        /// Stands in for a real lock holder when a plugin receives a lock it must not release. It
        /// always reports success, exposes the underlying locked objects, and has an empty Dispose,
        /// so the original holder keeps ownership.
        /// </summary>
        private sealed class UnreleasableLockHolder : ILockHolder, IDisposable {
            /// <exception cref="ArgumentNullException"><paramref name="underlyingLockHolder"/> is <see langword="null"/>.</exception>
            /// <exception cref="ArgumentException"><paramref name="underlyingLockHolder"/> holds no successful lock.</exception>
            public UnreleasableLockHolder([NotNull] ILockHolder underlyingLockHolder) {
                if (underlyingLockHolder == null)
                    throw new ArgumentNullException(nameof(underlyingLockHolder));
                // Only successful locks may be wrapped, which keeps the constant IsSuccessLock
                // truthful.
                if (!underlyingLockHolder.IsSuccessLock)
                    throw new ArgumentException("Cannot create unreleasable wrapper for unsuccessful lock holder.");

                // The locked-objects token is read once at construction and shared with the
                // underlying holder.
                LockedObjects = underlyingLockHolder.LockedObjects;
            }

            public bool IsSuccessLock => true;

            public ILockedObjectsToken LockedObjects { get; }

            public void Dispose() {
            }
        }
    }
}
