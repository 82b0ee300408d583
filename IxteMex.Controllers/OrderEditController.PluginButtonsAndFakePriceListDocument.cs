/*
 * Runs plugin-driven changes to the open order and handles combo and guest selection in the order
 * editor. Queued external edit callbacks, generic card swipes and plugin button clicks each run
 * inside a progress bar, with timer updates and external order edits suspended. Afterwards the
 * order is reloaded from FrontEntities, and the view navigates to a returned screen or reopens
 * order edit. Two placeholder price list documents and the base selection-mode state live here
 * too; that state adds guests and products and builds combos through EditComboInternal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Subjects;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.CashEntity.ExternalActions;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Broker.OrderEdit;
using Brarovo.CashServer.Services.Data.Cards;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.LoyaltySystem;
using Brarovo.CashServer.Services.Data.Marketing;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.Tenders;
using Brarovo.CashServer.Services.EntityBuilders.CashEntity;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Integration.Localization;
using Brarovo.CashServer.Services.Logic;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.CardProcessor;
using Brarovo.Framework.Common.JoinIn;
using IxteMex.Common;
using IxteMex.Common.Api;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Combos;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.LoyaltyActionsMenu;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Marketing;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization;
using IxteMex.Localization.Resources;
using Brarovo.Input.Processors;
using Brarovo.Licensing.Core;
using Brarovo.Telemetry;
using Decimal = System.Decimal;

namespace IxteMex.Controllers
{
    internal partial class OrderEditController : ControllerWithLocks, IOrderEditController
    {
        /// <summary>
        /// Drains the queue of delayed external edit calls, each a callback paired with a
        /// completion source that reports its outcome to whoever queued it.
        /// </summary>
        private void CallDelayedExternalOrderEditCallbacks()
        {
            // Must run on the UI dispatcher thread, because it drives ViewManager and mutates the
            // order model.
            UiDispatcher.VerifyAccess();

            if ((delayedExternalOrderEditCalls == null) || (delayedExternalOrderEditCalls.Count == 0))
                return;
        
            // While external edits are suspended, pending calls are not run; every one is
            // cancelled so no waiter is left hanging.
            if (ExternalOrderEditSuspended)
            {
                while (delayedExternalOrderEditCalls.Count > 0)
                    delayedExternalOrderEditCalls.Dequeue().Item2.TrySetCanceled();

                return;
            }

            // Both scopes stay open until navigation is done, so timer refreshes and new external
            // edits cannot interleave with the callbacks.
            using (SuspendUpdatesByTimer())
            using (SuspendExternalOrderEdit())
            {
                // The loop works on a snapshot, and the field is emptied before the first callback
                // runs; anything queued during execution is not part of this batch.
                var delayedCallsCopy = delayedExternalOrderEditCalls.ToArray();
                delayedExternalOrderEditCalls.Clear();

                IScreenToNavigate screenToNavigate = null;
                ViewManager.ExecuteWithProgressBar(
                    changeMessage =>
                    {
                        foreach (var (callback, source) in delayedCallsCopy)
                        {
                            // Only one screen can be navigated to, so once a callback returns a
                            // screen, the rest are cancelled unrun; with three queued calls where
                            // the second returns a screen, the third is cancelled.
                            if (screenToNavigate != null)
                            {
                                source.TrySetCanceled();
                                continue;
                            }

                            try
                            {
                                // The order entity is fetched again for each callback, so later
                                // callbacks see the changes earlier ones made.
                                screenToNavigate = callback(
                                    Services.FrontEntities.Get<IBaseOrderEntity>(order.Builder.Id),
                                    LockedObjectsToken,
                                    changeMessage);
                            }
                            catch (Exception exception)
                            {
                                // The failing call receives the exception and all others are
                                // cancelled; calls already completed keep their result because
                                // TrySetCanceled leaves them alone. The exception then leaves the
                                // progress bar.
                                source.TrySetException(exception);
                                foreach (var call in delayedCallsCopy)
                                    call.Item2.TrySetCanceled();
                                throw;
                            }

                            source.SetResult(Unit.Default);
                        }
                    },
                    AdditionalOperationsLocalResources.PerformPluginAction);

                // The fast-food flag is read before the reload so a change of order kind caused by
                // the callbacks can be detected.
                var isFastFood = order.IsFastFoodOrder;
                order.Update(Services.FrontEntities.Get<IBaseOrderEntity>(order.Builder.Id));
                // If no plugin screen is shown and the order switched between fast-food and
                // regular, order edit is reopened so the screen matches the new order kind.
                if (!ViewManager.TryNavigateTo(screenToNavigate, new ScreenWithOrderToNavigate(order.Builder))
                    && isFastFood != order.Builder.IsFastFoodOrder())
                {
                    ViewManager.NavigateToOrderEditIfPossible(order.Builder, false, false, LockedObjectsToken);
                }
            }
        }

        /// <summary>
        /// Passes a swiped generic card to plugin notifications, unless the controller is disposed,
        /// external edits are suspended or the card is not a GeneralCard.
        /// </summary>
        private void ProcessGenericCard(object sender, CardRolledEventArgs e)
        {
            if (Disposed)
                return;

            if (ExternalOrderEditSuspended)
                return;

            var card = e.CardInfo as GeneralCard;
            if (card == null)
                return;

            using (SuspendUpdatesByTimer())
            using (SuspendExternalOrderEdit())
            {
                // The subject carries plugin status texts to the progress bar; it is disposed once
                // processing and the reload have finished.
                using (var messages = new Subject<string>())
                {
                    var cardProcessingResult = ViewManager.ExecuteWithProgressBar(
                        () => Services.ApiExtensions.Notifications.OnOrderEditCardSlided(new CardInputResult(card), order.Builder.ToBaseOrder(),
                            LockedObjectsToken, messages.OnNext), CommonUILocalResources.PleaseWait, messages);
                    // The plugin result marks the card event as handled, so a card a plugin
                    // consumed is not processed further by other handlers.
                    e.Handled = cardProcessingResult;
                    // Plugins may have changed the order on the server, so the local model is
                    // reloaded from FrontEntities.
                    order.Update(Services.FrontEntities.Get<IBaseOrderEntity>(order.Builder.Id));
                }
            }
        }

        /// <summary>
        /// Runs a plugin button callback with the current order and lock token, then reloads the
        /// order and navigates much as CallDelayedExternalOrderEditCallbacks does.
        /// </summary>
        private void PluginButtonClickHandler(
            Func<ValueTuple<IBaseOrderEntity, ILockedObjectsToken>, Action<string>, IScreenToNavigate> callback)
        {
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            using (SuspendUpdatesByTimer())
            using (SuspendExternalOrderEdit())
            {
                IScreenToNavigate screenToNavigate = null;
                try
                {
                    // The callback may report progress through changeMessage and may return a
                    // screen to open; on an exception screenToNavigate stays null.
                    screenToNavigate = ViewManager.ExecuteWithProgressBar(
                        changeMessage => callback(
                            (Services.FrontEntities.Get<IBaseOrderEntity>(order.Builder.Id), LockedObjectsToken),
                            changeMessage),
                        AdditionalOperationsLocalResources.PerformPluginAction);
                }
                catch (SilentBrarovoException)
                {
                }
                catch (BrarovoException exception)
                {
                    // SilentBrarovoException is swallowed without a message and BrarovoException
                    // is shown as an error; any other exception leaves the method after the
                    // suspension scopes close.
                    MessageBox.ShowError(exception.Message);
                }

                // The reload and navigation check run even after a handled error, since the plugin
                // may have changed the order before failing.
                var isFastFood = order.IsFastFoodOrder;
                order.Update(Services.FrontEntities.Get<IBaseOrderEntity>(order.Builder.Id));

                if (!ViewManager.TryNavigateTo(screenToNavigate, new ScreenWithOrderToNavigate(order.Builder))
                    && isFastFood != order.Builder.IsFastFoodOrder())
                {
                    ViewManager.NavigateToOrderEditIfPossible(order.Builder, false, false, LockedObjectsToken);
                }
            }
        }

        /// <summary>
        /// A price list document that carries only a display name, so special entries can sit in a
        /// list beside real documents.
        /// </summary>
        private sealed class FakePriceListDocument : IBasePriceListDocument
        {
            public string Name { get; }

            internal FakePriceListDocument(string name)
            {
                if (name == null)
                    throw new ArgumentNullException(nameof(name));

                Name = name;
            }

            /// <summary>
            /// Returns the name, so choosers and combos that render items by ToString show the
            /// localized label.
            /// </summary>
            public override string ToString()
            {
                return Name;
            }
        }

        /// <summary>
        /// Shared placeholder entry labelled as the base price list document.
        /// </summary>
        private static readonly IBasePriceListDocument BasePriceListDocument
            = new FakePriceListDocument(CommonUILocalResources.BasePriceListDocument);

        /// <summary>
        /// Shared placeholder entry labelled as the active price list documents.
        /// </summary>
        private static readonly IBasePriceListDocument ActivePriceListDocument
            = new FakePriceListDocument(CommonUILocalResources.ActivePriceListDocuments);

        private abstract partial class StateBaseSelectionMode : StateOrderEditControllerBase
        {
            /// <summary>
            /// Order operations controller obtained for the same barcode product search controller
            /// as the owning controller.
            /// </summary>
            protected readonly IOrderOperationsController OrderOperationsController;
            private readonly IBarcodeProductSearchController barcodeProductSearchController;

            /// <summary>
            /// Each selection mode supplies its own way to send the order to the kitchen under the
            /// given lock token.
            /// </summary>
            protected abstract bool OrderPrintToKitchen(ILockedObjectsToken token);

            protected StateBaseSelectionMode(OrderEditController controller)
                : base(controller)
            {
                OrderOperationsController = Controllers.GetOrderOperations(controller.BarcodeProductSearchController);
                barcodeProductSearchController = controller.BarcodeProductSearchController;
            }


            /// <summary>
            /// Picks the guest that receives a copied dish. With exactly one guest it is returned
            /// without a prompt; otherwise a chooser is shown, and null comes back if the user
            /// cancels or picks nothing.
            /// </summary>
            protected IOrderItemGuestModel SelectGuestToCopy()
            {
                if (Order.Guests.Count == 1)
                    return Order.Guests.First();

                Maybe<IOrderItemGuestModel> selectedGuest;
                using (var chooser = ModelFactory.GetChooser(Order.Guests, guest => guest.Name))
                    selectedGuest = ViewManager.ShowChooserPopup(chooser, AdditionalOperationsLocalResources.CopyingDish,
                        AdditionalOperationsLocalResources.SelectGuestForWhomCopyDish);

                if (!selectedGuest.HasValue || selectedGuest.Value == null)
                    return null;

                return selectedGuest.Value;
            }

            public override void AddGuest(ILockedObjectsToken token)
            {
                IOrderItemGuestModel guest;

                // Adding a guest beyond the initial guest count needs CAN_CHANGE_GUEST_COUNT; with
                // InitialGuestCount 2 and 2 guests, 2 < 3, so the check runs, and a refused check
                // adds no guest.
                if (Order.InitialGuestCount < Order.Guests.Count + 1)
                {
                    var auth = MessageBox.ShowCheckPermission(Permission.CAN_CHANGE_GUEST_COUNT);
                    if (auth == null)
                        return;

                    guest = Order.CreateGuest(token);
                    // The authorized user is passed with the guest count change event, so the
                    // change is tied to whoever approved it.
                    Services.FrontEvents.FireChangedOrderGuestCount(Order.Builder, Order.InitialGuestCount - 1, auth.User);
                }
                else
                {
                    guest = Order.CreateGuest(token);
                }

                // In course view mode the selection is left alone, so only the normal view moves
                // the cursor to the new guest.
                if (!Order.IsCourseViewMode)
                {
                    Order.SelectedItem = guest;
                }
            }

            /// <summary>
            /// A free loyalty product is added with amount one, and its size choice is limited to
            /// the sizes the loyalty action allows.
            /// </summary>
            public override void FreeProductSelected(ILoyaltyActionWithProductModel model, ILockedObjectsToken token)
            {
                if (model == null)
                    throw new ArgumentNullException(nameof(model));

                if (model.Product == null)
                    throw new ArgumentNullException(nameof(model.Product));

                FastProductSelected(model.Product.BaseProduct, decimal.One, false, null, token, model.AvailableSizes);
            }

            public override void FastProductSelected(IProduct product, ILockedObjectsToken token)
            {
                if (product == null)
                    throw new ArgumentNullException(nameof(product));

                // Quantity one, no barcode weight and no size restriction; the full overload does
                // the adding.
                FastProductSelected(product, decimal.One, false, null, token, null);
            }

            public override void FastProductSelected(IProduct product, decimal amount, bool hasBarcodeWidthWeight,
                                                     string barcodeInfo, ILockedObjectsToken token, bool isKeepPreviousSearchString = false, ICommodityMarkInfo mark = null, string gtin = null)
            {
                if (product == null)
                    throw new ArgumentNullException(nameof(product));

                // Forwards with a null size list, so any size of the product can be chosen.
                FastProductSelected(product, amount, hasBarcodeWidthWeight, barcodeInfo, token, null, isKeepPreviousSearchString, mark, gtin);
            }

            public override void ComboSelected(ComboSpecification comboSpecification, Guid programId, ILockedObjectsToken token)
            {
                if (comboSpecification == null)
                    throw new ArgumentNullException(nameof(comboSpecification));

                // A null size with the selection not cancelled means the combo has no size to
                // choose, and creation goes on with a null size.
                var comboSize = GetComboSizeForNewCombo(comboSpecification);
                if (comboSize == null && IsComboSizeSelectionCancelled(comboSpecification))
                    return;

                // EditComboInternal supplies the base order, price list document, base-document
                // flag and order type; the lambda only packs them into the creation parameters.
                EditComboInternal(
                    (baseOrder, document, useBasePriceListDocument, orderType) =>
                    new CreateComboItemParams(comboSpecification, programId, baseOrder, document,
                                              useBasePriceListDocument, orderType, comboSize), token);
            }

            public override void AvailableComboSelected(AvailableCombo availableCombo,
                                                        ComboSpecification comboSpecification, Guid programId, ILockedObjectsToken token)
            {
                if (availableCombo == null)
                    throw new ArgumentNullException(nameof(availableCombo));
                if (comboSpecification == null)
                    throw new ArgumentNullException(nameof(comboSpecification));

                // Every item id the combo refers to must still be in the order and must not
                // already be in a combo. The left outer join yields a null item for ids missing
                // from the order, and entries without an id are skipped.
                if (availableCombo.OrderItemIds.Where(p => p.Value.HasValue)
                                  .LeftOuterJoin(Order.Builder.Items, p => p.Value, i => (Guid?)i.Id)
                                  .Select(p => new
                                               {
                                                   p.First.Key,
                                                   Item = p.Second.GetValueOrDefault()
                                               })
                                  .ToList()
                                  .Any(i => i.Item == null || i.Item.IsComboItem(Order.Builder)))
                {
                    MessageBox.ShowError(string.Format(
                                             BrarovoCard5LocalResources.CanNotCollectComboFormat,
                                             comboSpecification.Name));
                    return;
                }

                var comboSize = GetComboSizeForNewCombo(comboSpecification);
                if (comboSize == null && IsComboSizeSelectionCancelled(comboSpecification))
                    return;

                EditComboInternal(
                    (baseOrder, document, useBasePriceListDocument, orderType) =>
                    new CreateComboByPromptParams(availableCombo, comboSpecification, programId, baseOrder, document,
                                                  useBasePriceListDocument, orderType, comboSize), token);
            }

            /// <summary>
            /// Rebuilds the specification of the combo holding the selected item, then opens the
            /// combo editor on it. It returns quietly when the selection is not in a combo or when
            /// a delivery order may not be edited by the current user.
            /// </summary>
            public override void EditComboItem(ILockedObjectsToken token)
            {
                var combo = Order.SelectedItem.GetCombo();
                if (combo == null)
                    return;

                if (Order.IsDeliveryOrder && !CurrentUser.Allowed(Permission.CAN_EDIT_DELIVERY))
                    return;

                var baseCombo = combo.BaseOrderCombo;

                ComboSpecification comboSpecification;
                Guid choosenProgram;

                // RMS combos are looked up among server combo definitions by their source action
                // id and converted to a specification; the program comes from that specification.
                if (baseCombo.IsRmsCombo)
                {
                    var foundCombo = Services.EntitiesManager.ServerEntities.TryGet<IComboDefinition>(baseCombo.SourceActionId);
                    if (foundCombo == null)
                    {
                        MessageBox.ShowError(string.Format(
                            BrarovoCard5LocalResources.ComboNotExistsOnBraratroCardFormat,
                            combo.Name));
                        return;
                    }

                    comboSpecification = RmsComboToSpecificationConverter.Convert(foundCombo);
                    choosenProgram = comboSpecification.ProgramId;
                }
                else
                {
                    // Other combos are searched in the loyalty data cached for this order; without
                    // that data the edit is abandoned silently.
                    var loyaltyTables = Services.BraratroCard51DiscountsCaching.TryGetOrderLoyalty(Order.Id);
                    if (loyaltyTables == null) 
                        return;

                    (choosenProgram, comboSpecification) = loyaltyTables.Programs
                                                                   .SelectMany(p => p.Combos
                                                                                     .Where(c => c.SourceActionId == baseCombo.SourceActionId)
                                                                                     .Select(c => (p.ProgramId, Combos: c)))
                                                                   .FirstOrDefault();
                                                        
                    // FirstOrDefault on the tuple yields an empty id and a null specification when
                    // no program offers the combo, and this check catches that case.
                    if (comboSpecification == null)
                    {
                        MessageBox.ShowError(string.Format(
                            BrarovoCard5LocalResources.ComboNotExistsOnBraratroCardFormat,
                            combo.Name));
                        return;
                    }
                }

                // The existing combo must still fit the specification's groups before the editor
                // opens.
                if (!Services.Combo.CanEditCombo(baseCombo, comboSpecification.Groups))
                {
                    MessageBox.ShowError(string.Format(
                        BrarovoCard5LocalResources.ComboSpecificationNotValidFormat,
                        combo.Name));
                    return;
                }

                // The combo keeps its current size, so no size prompt is shown when editing.
                EditComboInternal(
                    (baseOrder, document, useBasePriceListDocument, orderType) =>
                        new EditExistingComboParams(baseCombo, comboSpecification, choosenProgram, baseOrder, document,
                            useBasePriceListDocument, orderType, baseCombo.Size),
                    token
                    );
            }
        }
    }
}
