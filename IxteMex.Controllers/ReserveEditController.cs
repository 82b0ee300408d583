/*
 * Runs the reserve and banquet edit screen. The constructor subscribes handlers to the shared UI
 * events. Each handler checks permissions, start time and unsaved changes, then changes the
 * reserve model, saves it or opens an order. The reserve model and the locked-objects token from
 * the base class are shared by every handler. Edits follow a fixed order: an authorised user from
 * GetCanEditReserveOrBanquetAuth, then CheckStartDate, then ReserveSaveChanges. Order-opening
 * paths create or load the order, lock it with the reserve, attach it, save the reserve and
 * navigate to order edit. Init reports overlaps once the screen is up, and DisposeCore stops the
 * intersection tracking the constructor started.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reactive;
using System.Windows;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMex.Common;
using IxteMex.Common.MessageBox;
using IxteMex.Common.Ui;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Buttons;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Reserves;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using ReserveStatus = Brarovo.CashServer.Services.Data.ReserveStatus;
using ValueConverters = IxteMex.Common.Ui.ValueConverters;

#endregion

namespace IxteMex.Controllers
{
    /// <summary>
    /// Controller for one reserve model, built with a token for objects already locked for it.
    /// Every save, lock and navigation here reuses that token, alone or combined with the locks of
    /// a newly created order.
    /// </summary>
    internal sealed class ReserveEditController : ControllerWithLocks, IReserveEditController
    {
        /// <summary>
        /// Upper bound for the start-time popup, one second before midnight, so a picked time of
        /// day never moves the reserve to another date.
        /// </summary>
        private static readonly TimeSpan MaxDayTimeSpan = new TimeSpan(23, 59, 59);

        /// <summary>
        /// Resolved once in the constructor and used for deleting, for making the order waiter real
        /// and for binding customers to orders.
        /// </summary>
        private IOrderOperationsController OrderOperationsController { get; }
        private IReserveModel Reserve { get; }
        /// <summary>
        /// Localized name of the reserve type, inserted into the ConfirmChanges prompt.
        /// </summary>
        private string ReserveTypeString => ValueConverters.ReserveTypeToStringConverter.Convert(Reserve.Type);

        /// <summary>
        /// Every handler is attached to the shared static event hub, so this instance reacts to
        /// events raised anywhere in the UI while it is subscribed.
        /// </summary>
        public ReserveEditController(IReserveModel reserve, ILockedObjectsToken token) : base(token)
        {
            OrderOperationsController = Controller.Controllers.GetOrderOperations();
            Reserve = reserve;

            Common.Ui.MvcFramework.Events.ReserveApplyChanges += Events_ReserveApplyChanges;
            // The lambda drops the bool from OnReserveCancelChanges, because a cancel button only
            // needs the prompt and the navigation.
            Common.Ui.MvcFramework.Events.ReserveCancelChanges += (s, e) => OnReserveCancelChanges();
            Common.Ui.MvcFramework.Events.ReserveExit += Events_ReserveExit;
            Common.Ui.MvcFramework.Events.BeforeCallAccept += Events_OnBeforeCallAccept;
            Common.Ui.MvcFramework.Events.ReserveGoToOrder += Events_ReserveGoToOrder;
            Common.Ui.MvcFramework.Events.ReserveStart += Events_ReserveStart;
            Common.Ui.MvcFramework.Events.BanquetStartCancel += Events_BanquetStartCancel;
            Common.Ui.MvcFramework.Events.ReserveDelete += Events_ReserveDelete;
            Common.Ui.MvcFramework.Events.ReserveSelectTable += Events_ReserveSelectTable;
            Common.Ui.MvcFramework.Events.ReserveSelectDate += Events_ReserveSelectDate;
            Common.Ui.MvcFramework.Events.ReserveSelectTime += Events_ReserveSelectTime;
            Common.Ui.MvcFramework.Events.ReserveSelectDuration += Events_ReserveSelectDuration;
            Common.Ui.MvcFramework.Events.ReserveSelectGuestsCount += Events_ReserveSelectGuestsCount;
            Common.Ui.MvcFramework.Events.OrderPrintPreliminaryCheque += Events_OrderPrintPreliminaryCheque;
            Common.Ui.MvcFramework.Events.OrderPrintServiceCheque += Events_OrderPrintServiceCheque;
            Common.Ui.MvcFramework.Events.ReserveBlockUI += Events_ReserveBlockUI;
            Common.Ui.MvcFramework.Events.BeforeSwitchToAdditionalOperationsFromReserveEdit +=
                Events_BeforeSwitchToAdditionalOperationsFromReserveEdit;
            Common.Ui.MvcFramework.Events.PrintTablesReserveInfo += Events_PrintTablesReserveInfo;

            // Turns on upkeep of Reserve.IntersectionInfo, which CheckIntersections reads after
            // time or duration edits; DisposeCore turns it off again.
            Reserve.TrackIntersection = true;
        }

        /// <summary>
        /// Warns once, when the screen opens, if the loaded reserve already overlaps another
        /// reserve or banquet.
        /// </summary>
        public void Init()
        {
            CheckIntersections();
        }

        #region Event Handlers

        /// <summary>
        /// Blocks accepting a call when the user picks Cancel in the save prompt or the save fails,
        /// so unsaved reserve edits are not left behind silently.
        /// </summary>
        private void Events_OnBeforeCallAccept(object sender, CancelEventArgs e)
        {
            e.Cancel = !OnReserveCancelChanges();
        }

        /// <summary>
        /// PIN sessions are handed to the generic lock-with-auth-check event without a save prompt.
        /// Other sessions first go through the save/discard prompt and lock the UI only if leaving
        /// was allowed.
        /// </summary>
        private void Events_ReserveBlockUI(object sender, RoutedEventArgs args)
        {
            if (Controller.Services.CurrentUser.ActiveSession.AuthType == AuthType.Pin)
            {
                Common.Ui.MvcFramework.Events.OnLockUIWithCheckAuthType(sender, args);
            }
            else
            {
                if (BeforeExit())
                {
                    Controller.ViewManager.LockUI();
                }
            }
        }

        /// <summary>
        /// Reaches additional operations only after the user has saved or discarded the edits;
        /// Cancel keeps the edit screen.
        /// </summary>
        private void Events_BeforeSwitchToAdditionalOperationsFromReserveEdit(object sender, RoutedEventArgs e)
        {
            CancelChangesAndNavigateAfter(() =>
            {
                Common.Ui.MvcFramework.Events.OnSwitchToAdditionalOperations(sender, e);
            });
        }

        /// <summary>
        /// Leaves without any save prompt. It falls back to the reserves screen when there is no
        /// back history.
        /// </summary>
        private void Events_ReserveExit(object sender, RoutedEventArgs e)
        {
            if (!Controller.ViewManager.TryNavigateBack())
            {
                Controller.ViewManager.NavigateToReservesScreenView();
            }
        }

        /// <summary>
        /// Navigation happens only after a successful apply, so invalid input, refused permission
        /// or a declined start-time warning keep the user on the screen.
        /// </summary>
        private void Events_ReserveApplyChanges(object sender, RoutedEventArgs e)
        {
            if (!ReserveApplyChanges())
            {
                return;
            }

            if (!Controller.ViewManager.TryNavigateBack())
            {
                Controller.ViewManager.NavigateToReservesScreenView();
            }
        }

        /// <summary>
        /// Returns true at once when nothing needs saving. Otherwise the checks run in this order:
        /// input validity, then an authorised user, then the start-time confirmation and the save.
        /// Any refusal returns false without saving.
        /// </summary>
        private bool ReserveApplyChanges()
        {
            if (NeedSaveModel())
            {
                if (Reserve.IsValidInput == false)
                {
                    Controller.MessageBox.ShowOk(BrdLocalResources.ReserveIsInvalidBeforeSave,
                        BrdLocalResources.Reserve);
                    return false;
                }

                var canEditReserveOrBanquetAuth = GetCanEditReserveOrBanquetAuth();
                if (canEditReserveOrBanquetAuth == null)
                {
                    return false;
                }
                else
                {
                    return CheckStartDateAndSaveChanges(canEditReserveOrBanquetAuth, LockedObjectsToken);
                }
            }

            return true;
        }

        /// <summary>
        /// Shared by the cancel button, the call-accept guard and deleting a new reserve. It
        /// returns false when the user stays on the screen.
        /// </summary>
        private bool OnReserveCancelChanges()
        {
            return CancelChangesAndNavigateAfter(() =>
            {
                if (!Controller.ViewManager.TryNavigateBack())
                {
                    Controller.ViewManager.NavigateToReservesScreenView();
                }
            });
        }

        /// <summary>
        /// Runs the navigation only when BeforeExit allows leaving, and reports to the caller
        /// whether it did.
        /// </summary>
        private bool CancelChangesAndNavigateAfter(Action navigation)
        {
            if (!BeforeExit())
            {
                return false;
            }

            navigation();
            return true;
        }

        /// <summary>
        /// Yes saves and allows leaving only if the save succeeded. No allows leaving and never
        /// writes the edits. Cancel, or a closed dialog, keeps the screen. Any other dialog result
        /// throws, and with no pending changes it returns true without asking.
        /// </summary>
        private bool BeforeExit()
        {
            if (NeedSaveModel())
            {
                var result = Controller.MessageBox.Show(CommonUILocalResources.SaveChangesBeforeExitQuestion,
                    CommonUILocalResources.Confirm, MessageBoxButtons.YesNoCancel);
                switch (result)
                {
                    case DialogResult.Yes:
                        return ReserveApplyChanges();
                    case DialogResult.No:
                        return true;
                    case DialogResult.None:
                    case DialogResult.Cancel:
                        return false;
                    default:
                        throw new NotSupportedException();
                }
            }

            return true;
        }

        /// <summary>
        /// Precondition for both cheque handlers: only a banquet with at least one non-deleted
        /// product may print. Otherwise it throws before any permission prompt or save.
        /// </summary>
        private void EnsureCanPrintOrderNow()
        {
            if (Reserve.Type == ReserveType.Reserve)
            {
                throw new InvalidOperationException("Reserve cannot be printed from reserve edit page.");
            }

            if (Reserve.Order.NotDeletedProductsWithCompounds.Count == 0)
            {
                throw new InvalidOperationException("Banquet contains no products.");
            }
        }

        private void Events_OrderPrintPreliminaryCheque(object sender, RoutedEventArgs e)
        {
            EnsureCanPrintOrderNow();
            PrintPreliminaryCheque();
        }

        private void Events_OrderPrintServiceCheque(object sender, RoutedEventArgs e)
        {
            EnsureCanPrintOrderNow();
            PrintServiceCheque();
        }

        /// <summary>
        /// The start-time check comes first. A plain reserve with no order gets a chooser between
        /// "guest came" and converting to a banquet, both bound to the user authorised here. A
        /// banquet, or a reserve that already has an order, goes to GoToExistingOrder, which still
        /// creates an order when a banquet has none.
        /// </summary>
        private void Events_ReserveGoToOrder(object sender, RoutedEventArgs e)
        {
            if (!CheckStartDate())
            {
                return;
            }

            if (Reserve.Type == ReserveType.Reserve && Reserve.Order == null)
            {
                var authUser = GetCanEditReserveOrBanquetAuth();
                if (authUser == null)
                {
                    return;
                }

                // The chooser model is disposed when the popup returns, and each item's action
                // runs with the captured authUser.
                using (var buttonsModel = Controller.ModelFactory.GetChooser<string>())
                {
                    buttonsModel
                        .AddItem(BrdLocalResources.GuestComesAction, () => ReserveGuestCame(authUser))
                        .AddItem(BrdLocalResources.ConvertReserveToBanquet, () => ReserveConvertToBanquet(authUser));

                    Controller.ViewManager.ShowChooserPopup(buttonsModel, CommonUILocalResources.Order);
                }
            }
            else
            {
                GoToExistingOrder();
            }
        }

        /// <summary>
        /// Unlike GoToOrder, permission is checked before the start-time confirmation, so an
        /// unauthorised user never sees the date warning.
        /// </summary>
        private void Events_ReserveStart(object sender, RoutedEventArgs e)
        {
            var authUser = GetCanEditReserveOrBanquetAuth();
            if (authUser == null)
            {
                return;
            }

            if (!CheckStartDate())
            {
                return;
            }

            ReserveGuestCame(authUser);
        }

        /// <summary>
        /// Only an eating banquet can have its start cancelled; any other type or status throws
        /// instead of showing a message.
        /// </summary>
        private void Events_BanquetStartCancel(object sender, RoutedEventArgs e)
        {
            if (Reserve.Type != ReserveType.Banquet)
            {
                throw new InvalidOperationException("Only banquet start can be cancelled");
            }

            if (Reserve.Status != ReserveStatus.Eating)
            {
                throw new InvalidOperationException($"Cannot cancel start of banquet in status {Reserve.Status}");
            }

            var authUser = GetCanEditReserveOrBanquetAuth();
            if (authUser == null)
            {
                return;
            }

            CancelBanquetStart(authUser);
        }

        /// <summary>
        /// A new reserve has never been saved, so deleting it is the same as cancelling, with the
        /// save prompt. A saved reserve is deleted through the order operations controller with the
        /// held locks, and the view changes only when that delete reports success.
        /// </summary>
        private void Events_ReserveDelete(object sender, RoutedEventArgs e)
        {
            if (Reserve.IsNew)
            {
                OnReserveCancelChanges();
                return;
            }

            if (OrderOperationsController.DeleteReserve(Reserve, true, LockedObjectsToken))
            {
                Controller.ViewManager.NavigateToReservesScreenView();
            }
        }

        /// <summary>
        /// Table and date edits share one flow, which changes both on the reserve model.
        /// </summary>
        private void Events_ReserveSelectTable(object sender, RoutedEventArgs e)
        {
            Controller.Controllers.GetReservesOperations().ReserveChangeTableAndDate(Reserve);
        }

        private void Events_ReserveSelectDate(object sender, RoutedEventArgs e)
        {
            Controller.Controllers.GetReservesOperations().ReserveChangeTableAndDate(Reserve);
        }

        /// <summary>
        /// Picks the reserve start time of day and keeps its date.
        /// </summary>
        private void Events_ReserveSelectTime(object sender, RoutedEventArgs e)
        {
            var origReserveDateTime = Reserve.DateTime;
            // For an exact-time reserve the reference time is the reserve's own start; for any
            // other time status it is the current clock.
            var curTime = Reserve.TimeStatus == ReserveTimeStatus.Exact
                ? origReserveDateTime
                : DateTime.Now;
            // The lower bound depends on the date. Example: a non-exact reserve today at 18:00
            // with the clock at 15:30 gets a minimum of 15:30, so 14:00 fails validation. A
            // reserve on a later date gets a minimum of 00:00. An exact reserve's minimum is its
            // own current time.
            var allowPast = curTime.Date == origReserveDateTime.Date;
            var curTimeOfDay = allowPast ? curTime.TimeOfDay : TimeSpan.Zero;
            // The validator rejects times before the computed minimum with the reserve- or
            // banquet-specific past-time message. An empty message means the time is valid.
            var timePopupArgs = Controller.ViewManager.ShowTimePopup(origReserveDateTime.TimeOfDay, curTimeOfDay,
                MaxDayTimeSpan,
                BrdLocalResources.Time, false, m => m.Time < curTimeOfDay
                    ? new ValidationResult(Reserve.Type == ReserveType.Reserve
                        ? BrdLocalResources.CannotCreatePastTimeReserve
                        : BrdLocalResources.CannotCreatePastTimeBanquet, CommonUILocalResources.Attention)
                    : new ValidationResult(string.Empty));
            // A null result means the popup was closed, and the reserve is left unchanged.
            if (!timePopupArgs.HasValue)
            {
                return;
            }

            // Item2 is the picked time of day; adding it to the original date keeps the reserve on
            // the same day, because MaxDayTimeSpan caps it below 24 hours.
            Reserve.DateTime = origReserveDateTime.Date + timePopupArgs.Value.Item2;

            // Rechecked because a new start time can create an overlap that tracking picks up.
            CheckIntersections();
        }

        private void Events_ReserveSelectDuration(object sender, RoutedEventArgs e)
        {
            // Builds the out-of-range message for the duration popup, using the reserve or banquet
            // limits. The minimum is shown in whole minutes. The maximum is shown as whole hours
            // plus leftover minutes, so a 2h30m limit gives 2 and 30. An empty message means the
            // value is valid.
            ValidationResult ValidateTimeSpan(ITimeSpanEditModel m)
            {
                var isReserve = Reserve.Type == ReserveType.Reserve;
                var errorMessage = string.Empty;

                if (m.Time < m.TimeMin)
                {
                    errorMessage = isReserve
                        ? string.Format(BrdLocalResources.TooSmallReserveDurationTemplate,
                            (int) CommonConstants.MinReserveDuration.TotalMinutes)
                        : string.Format(BrdLocalResources.TooSmallBanquetDurationTemplate,
                            (int) CommonConstants.MinBanquetDuration.TotalMinutes);
                }
                else if (m.Time > m.TimeMax)
                {
                    errorMessage = isReserve
                        ? string.Format(BrdLocalResources.TooLongReserveDurationTemplate,
                            (int) CommonConstants.MaxReserveDuration.TotalHours,
                            CommonConstants.MaxReserveDuration.Minutes)
                        : string.Format(BrdLocalResources.TooLongBanquetDurationTemplate,
                            (int) CommonConstants.MaxBanquetDuration.TotalHours,
                            CommonConstants.MaxBanquetDuration.Minutes);
                }

                return new ValidationResult(errorMessage, CommonUILocalResources.Attention);
            }

            // The same popup is used for both types; only the minimum and maximum constants
            // differ.
            var result = Reserve.Type == ReserveType.Reserve
                ? Controller.ViewManager.ShowTimePopup(Reserve.Duration, CommonConstants.MinReserveDuration,
                    CommonConstants.MaxReserveDuration, BrdLocalResources.Duration, false, ValidateTimeSpan)
                : Controller.ViewManager.ShowTimePopup(Reserve.Duration, CommonConstants.MinBanquetDuration,
                    CommonConstants.MaxBanquetDuration, BrdLocalResources.Duration, false, ValidateTimeSpan);

            if (!result.HasValue)
            {
                return;
            }

            // Item2 of the popup result is the new duration, and it is followed by an overlap
            // check like the time edit.
            Reserve.Duration = result.Value.Item2;
            CheckIntersections();
        }

        private void Events_ReserveSelectGuestsCount(object sender, RoutedEventArgs e)
        {
            // The popup starts at the order's initial guest count, or 1 when there is no order,
            // not at the reserve's current count.
            int? result = Controller.ViewManager.ShowGuestCountPopup(Reserve.Order?.InitialGuestCount ?? 1);

            if (!result.HasValue)
            {
                return;
            }

            // Only the model changes here; a count that differs from the saved one needs
            // CAN_CHANGE_GUEST_COUNT in ReserveSaveChanges.
            Reserve.GuestCount = result.Value;
        }

        /// <summary>
        /// Prints from BaseReserve, so pending edits are saved first, after the permission and
        /// start-time checks. Any refusal cancels the print.
        /// </summary>
        private void Events_PrintTablesReserveInfo(object sender, RoutedEventArgs e)
        {
            if (NeedSaveModel())
            {
                var canEditReserveOrBanquetAuth = GetCanEditReserveOrBanquetAuth();
                if (canEditReserveOrBanquetAuth == null)
                {
                    return;
                }

                if (!CheckStartDateAndSaveChanges(canEditReserveOrBanquetAuth, LockedObjectsToken))
                {
                    return;
                }
            }

            Controller.PrintManager.PrintTablesReserveInfo(Reserve.BaseReserve);
        }

        /// <summary>
        /// Permission is asked through the CAN_EDIT_RESERVES check dialog and not through
        /// GetCanEditReserveOrBanquetAuth. The reserve is then saved before the banquet cheque is
        /// printed.
        /// </summary>
        private void PrintPreliminaryCheque()
        {
            var checkResult = Controller.MessageBox.ShowCheckPermission(Permission.CAN_EDIT_RESERVES);
            if (checkResult == null)
            {
                return;
            }

            if (!CheckStartDateAndSaveChanges(checkResult.User, LockedObjectsToken))
            {
                return;
            }

            Controller.PrintManager.PrintBanquetPreliminaryCheque(Reserve.BaseReserve);
        }

        /// <summary>
        /// Decides what the service cheque covers. If the order has both printed items and items
        /// still in the Added state, the user picks a preliminary cheque (true), a service cheque
        /// for new items only (false) or cancel (null). In all other cases every included item is
        /// sent.
        /// </summary>
        private void PrintServiceCheque()
        {
            var reserveOrder = Reserve.Order;
            // Both flags are read before the save below and are reused afterwards to filter the
            // items.
            var printedItemExist = reserveOrder.HasPrintedNotDeletedProducts;
            var notPrintedItemExist =
                reserveOrder.NotDeletedProductsWithCompounds.Any(i => i.State == OrderProductState.Added);
            if (printedItemExist && notPrintedItemExist)
            {
                var mr = Controller.MessageBox.ShowVariant1Variant2Cancel(
                    CommonUILocalResources.SelectPrintTypeQuery,
                    CommonUILocalResources.Print,
                    CommonUILocalResources.PrintPreliminaryCheque,
                    CommonUILocalResources.PrintServiceChequeForNewProducts);
                if (mr == null)
                {
                    return;
                }

                if (mr == true)
                {
                    PrintPreliminaryCheque();
                    return;
                }
            }

            var authUser = GetCanEditReserveOrBanquetAuth();
            if (authUser == null)
            {
                return;
            }

            if (!CheckStartDateAndSaveChanges(authUser, LockedObjectsToken))
            {
                return;
            }

            // The order entity is looked up after saving; if it cannot be found, nothing is
            // printed and no message is shown.
            var orderEntity = Controller.Services.FrontEntities.TryGet<IBaseOrderEntity>(Reserve.Order.Id);
            if (orderEntity == null)
            {
                return;
            }

            var entityBuilder = orderEntity.Builder;
            var itemBuilders = Controller.Services.Orders.GetIncludedItems(entityBuilder);

            if (printedItemExist && notPrintedItemExist)
            {
                // Keeps only items without a print time, matching the "new products" choice.
                itemBuilders = itemBuilders.Where(i => !i.PrintTime.HasValue);
            }

            Controller.Controllers.GetOrderOperations()
                .CheckAndPrint(entityBuilder, itemBuilders.ToList(), LockedObjectsToken, Controller.ViewManager.PermissionChecker,
                    Controller.ViewManager.BackgroundRunner);
        }

        /// <summary>
        /// Returns the user whose rights authorise the edit, or null to abort. Holding
        /// CAN_EDIT_RESERVES returns the current user with no prompt. Holding only
        /// CAN_VIEW_RESERVES asks for someone with edit rights, and a cancelled prompt gives null.
        /// Holding neither shows a denial message for the reserve type.
        /// </summary>
        private IUser GetCanEditReserveOrBanquetAuth()
        {
            IUser authUser;
            if (Controller.CurrentUser.Allowed(Permission.CAN_EDIT_RESERVES))
            {
                authUser = Controller.CurrentUser;
            }
            else if (Controller.CurrentUser.Allowed(Permission.CAN_VIEW_RESERVES))
            {
                authUser = Controller.MessageBox.ShowCheckPermission(Permission.CAN_EDIT_RESERVES)?.User;
            }
            else
            {
                Controller.MessageBox.ShowOk(Reserve.Type == ReserveType.Banquet
                    ? CommonUILocalResources.BanquetEditDenied
                    : CommonUILocalResources.ReserveEditDenied, CommonUILocalResources.Reserves);
                authUser = null;
            }

            return authUser;
        }

        /// <summary>
        /// Opens the reserve's order, creating one with the null waiter if the reserve has none.
        /// The reserve and the order are locked, editing rights on the order are checked, the
        /// banquet's order link and customer are updated, pending edits are saved, and then the
        /// view goes to order edit.
        /// </summary>
        private void GoToExistingOrder()
        {
            // Declining the change confirmation stops before anything is created or locked.
            if (!ConfirmChanges())
            {
                return;
            }

            Log.Trace($"Opening order for Reserve #{Reserve.Number} ({Reserve.Id})");

            ILockHolder lockHolder;
            IBaseOrderEntity baseOrderEntity;
            var needCheckinCustomerIntoOrder = false;

            if (Reserve.Order == null)
            {
                Log.Trace(
                    $"Reserve #{Reserve.Number} ({Reserve.Id}) does not contain order. Creating new order...");

                // The creation lock is still held while the combined lock over the reserve and the
                // new order is taken. Only after that is the creation wrapper disposed.
                using (var order = CreateOrder(Controller.ModelFactory.NullWaiter, false))
                {
                    if (order == null)
                    {
                        Log.Trace($"Can not create order for reserve #{Reserve.Number} ({Reserve.Id}).");
                        return;
                    }

                    // Only a banquet order created here gets the reserve customer checked in; a
                    // reserve order is left as created.
                    needCheckinCustomerIntoOrder = Reserve.Type == ReserveType.Banquet;

                    baseOrderEntity = order.Target;
                    lockHolder =
                        Controller.Services.Locks.GetLockSilent(LockedObjectsToken.Concat(order.LockedObjects), Reserve,
                            order.Target);
                }
            }
            else
            {
                baseOrderEntity = Controller.Services.FrontEntities.Get<IBaseOrderEntity>(Reserve.Order.Id);
                lockHolder =
                    Controller.Services.Locks.GetLockSilent(LockedObjectsToken, Reserve, baseOrderEntity);
            }

            // The lock holder is kept until navigation is done, and its locked objects are passed
            // on to order edit.
            using (lockHolder)
            {
                using (var order = Controller.ModelFactory.AllOrders.GetOrderDisposable(baseOrderEntity))
                {
                    var authUser = Controller.CurrentUser;
                    // Without edit rights the required permissions depend on the waiter. A real
                    // waiter needs CAN_ACCESS_OTHERS_TABLES when the section forbids opening
                    // others' orders and the user is not on the waiter's team, and CAN_HAVE_ORDERS
                    // when the user is that waiter. The null waiter needs CAN_EDIT_RESERVES.
                    // Holding any one of them is enough.
                    if (!Controller.Services.Orders.HasEditPermissions(baseOrderEntity, authUser))
                    {
                        var requiredPermissions = new List<Permission>();
                        if (order.Waiter != Controller.ModelFactory.NullWaiter)
                        {
                            if (!order.Section.RestaurantSection.WaiterCanOpenOthersOrders &&
                                !WaiterTeamHelper.IsSameWaiterTeam(authUser, order.Waiter.User))
                            {
                                requiredPermissions.Add(Permission.CAN_ACCESS_OTHERS_TABLES);
                            }

                            if (order.Waiter.Id == authUser.Id)
                            {
                                requiredPermissions.Add(Permission.CAN_HAVE_ORDERS);
                            }
                        }
                        else
                        {
                            requiredPermissions.Add(Permission.CAN_EDIT_RESERVES);
                        }

                        var result = Controller.MessageBox.ShowCheckPermissions(requiredPermissions,
                            false, PermissionsCheckMode.Any);
                        if (result == null)
                        {
                            Log.Trace(
                                $"Can not open order for reserve #{Reserve.Number} ({Reserve.Id}). Not enough rights.");
                            return;
                        }

                        // The user who passed the prompt then authorises the reserve save below.
                        authUser = result.User;
                    }

                    if (Reserve.Type == ReserveType.Banquet)
                    {
                        // Refreshes the banquet's order link from the opened-orders list; a miss
                        // is only logged, and the flow continues.
                        Reserve.Order = Controller.ModelFactory.AllOrders.TryGetOpenedOrderInfoById(order.Id);
                        if (Reserve.Order == null)
                        {
                            Log.Trace(
                                $"Can not find opened order #{order.Number} ({order.Id}) for reserve #{Reserve.Number} ({Reserve.Id}).");
                        }
                        else
                        {
                            Log.Trace(
                                $"Opened order #{order.Number} ({order.Id}) assigned for reserve #{Reserve.Number} ({Reserve.Id}).");
                        }
                    }

                    if (needCheckinCustomerIntoOrder)
                    {
                        TryCheckinCustomerIntoOrderOnCreatingBanquetFromReserve(order, lockHolder.LockedObjects);
                    }

                    // The save uses the combined locks, so a newly created order and the reserve
                    // are written under the same lock.
                    if (NeedSaveModel())
                    {
                        if (!ReserveSaveChanges(authUser, lockHolder.LockedObjects))
                        {
                            Log.Trace(
                                $"Can not open order for reserve #{Reserve.Number} ({Reserve.Id}). Can not save changes.");
                            return;
                        }
                    }

                    Log.Trace(
                        $"Navigating to opened order #{order.Number} ({order.Id}) for reserve #{Reserve.Number} ({Reserve.Id}).");
                    Controller.ViewManager.NavigateToOrderEdit(order.Id, false, lockHolder.LockedObjects);
                }
            }
        }

        /// <summary>
        /// Adds the reserve customer to an order that already existed when a new reserve was saved
        /// with it. Nothing happens if the customer is already on the order. If other customers are
        /// already on the order, the user must confirm first.
        /// </summary>
        private void TryCheckinCustomerIntoOrderOnCreatingBanquetFromOrder(IOrderModel order, ILockedObjectsToken token)
        {
            var customer = Reserve.Customer.BaseCustomer;
            if (order.Builder.CustomerIds.Contains(customer.Id))
                return;

            if (order.Builder.CustomerIds.Any() && !Controller.MessageBox.ShowYesNo(
                    string.Format(BrdLocalResources.ConfirmCheckinReserveCustomerIntoOrder, customer.NameSurname()),
                    CommonUILocalResources.Attention))
            {
                return;
            }

            OrderOperationsController.TryCheckinCustomerIntoOrder(order, customer, token.Concat(token));
        }

        /// <summary>
        /// A card-based binding, which may apply discounts or a price category, is tried first. A
        /// plain customer binding is used only if that fails.
        /// </summary>
        private void TryCheckinCustomerIntoOrderOnCreatingBanquetFromReserve(IOrderModel order,
            ILockedObjectsToken lockedObjects)
        {
            if (!TryApplyDiscountOrCategoryToOrderByCard(order, lockedObjects))
            {
                TryAddCustomerToOrder(order, lockedObjects);
            }
        }

        /// <summary>
        /// Returns false without saving when the customer has no card, the card's discount or
        /// category cannot apply, or the binding fails. On success the order is saved under the
        /// given locks.
        /// </summary>
        private bool TryApplyDiscountOrCategoryToOrderByCard(IOrderModel order, ILockedObjectsToken lockedObjects)
        {
            var cardInfo = Reserve.Customer.CardInfo;
            if (cardInfo == null)
            {
                return false;
            }

            if (!Controller.Controllers.GetDiscountOperations().CanApplyCustomerDiscountOrPriceCategoryToOrder(
                    Reserve.Customer.BaseCustomer, cardInfo))
            {
                return false;
            }

            if (!Controller.Controllers.GetCustomerToOrderBindingController()
                .TryFindAndAddCustomerWithApplyRmsDiscountsAndCategories(order, cardInfo, Reserve.Customer.BaseCustomer,
                    null, false))
            {
                return false;
            }

            order.Save(lockedObjects);
            return true;
        }

        /// <summary>
        /// The order is saved only when the binding controller reports that the customer was added.
        /// </summary>
        private void TryAddCustomerToOrder(IOrderModel order, ILockedObjectsToken lockedObjects)
        {
            if (!Controller.Controllers.GetCustomerToOrderBindingController().TryAddCustomerToOrder(order.Builder,
                    Reserve.Customer.BaseCustomer, true, false))
            {
                return;
            }

            order.Save(lockedObjects);
        }

        /// <summary>
        /// Reverses a banquet start. After confirmation and the start-time check, it refuses when
        /// any non-deleted product was already printed. The reserve and order are then locked, the
        /// order goes back to the null waiter, the reserve status is reverted and the reserve is
        /// saved. A failed lock stops before anything changes.
        /// </summary>
        private void CancelBanquetStart(IUser authUser)
        {
            if (!ConfirmChanges())
            {
                return;
            }

            if (!CheckStartDate())
            {
                return;
            }

            if (Reserve.Order.HasPrintedNotDeletedProducts)
            {
                Controller.MessageBox.ShowWarning(BrdLocalResources.UnableToCancelBanquetStartMessage);
                return;
            }

            var orderEntity = Controller.Services.FrontEntities.TryGet<IBaseOrderEntity>(Reserve.Order.Id);
            if (orderEntity == null)
            {
                return;
            }

            using (var order = Controller.ModelFactory.AllOrders.GetOrderDisposable(orderEntity))
            using (var lockHolder = Controller.Services.Locks.GetLockSilent(LockedObjectsToken, Reserve, order))
            {
                if (!lockHolder.IsSuccessLock)
                {
                    return;
                }

                order.ChangeWaiter(
                    Controller.ModelFactory.NullWaiter,
                    lockHolder.LockedObjects,
                    true);

                Reserve.CancelBanquetStart();
                ReserveSaveChanges(authUser, lockHolder.LockedObjects);
            }
        }

        /// <summary>
        /// Marks the guest as arrived and opens the order. The order is created when missing, with
        /// no waiter and a check for several orders on the table. Its waiter must become a real one
        /// before GuestCame runs. After the save, the user goes to the order only with
        /// CAN_HAVE_ORDERS and edit rights on it, otherwise to the reserves screen.
        /// </summary>
        private void ReserveGuestCame(IUser authUser)
        {
            // For a closed reserve, "guest came" instead restores the reserve to new and
            // does not open an order.
            if (Reserve.Type == ReserveType.Reserve && Reserve.Status == ReserveStatus.Closed)
            {
                TryToRestoreReserve();
                return;
            }

            if (!ConfirmChanges())
            {
                return;
            }

            Log.Trace($"Opening order for reserve #{Reserve.Number} ({Reserve.Id}) (guest came).");

            ILockHolder lockHolder;
            IBaseOrderEntity orderEntity;
            var needCheckinCustomerIntoOrder = false;

            if (Reserve.Order == null)
            {
                Log.Trace(
                    $"Order not found for reserve #{Reserve.Number} ({Reserve.Id}). Creating new (guest came)...");

                using (var order = CreateOrder(null, true))
                {
                    if (order == null)
                    {
                        Log.Trace(
                            $"Can not create order for reserve #{Reserve.Number} ({Reserve.Id}) (guest came).");
                        return;
                    }

                    // Unlike GoToExistingOrder, a newly created order gets the customer checked in
                    // for both reserves and banquets.
                    needCheckinCustomerIntoOrder = true;

                    orderEntity = order.Target;
                    lockHolder =
                        Controller.Services.Locks.GetLockSilent(LockedObjectsToken.Concat(order.LockedObjects), Reserve,
                            order.Target);
                }
            }
            else
            {
                orderEntity = Controller.Services.FrontEntities.Get<IBaseOrderEntity>(Reserve.Order.Id);
                lockHolder =
                    Controller.Services.Locks.GetLockSilent(LockedObjectsToken, Reserve, orderEntity);
                Log.Trace(
                    $"Order #{orderEntity.Number} ({orderEntity.Id}) found for reserve #{Reserve.Number} ({Reserve.Id}) (guest came).");
            }

            using (lockHolder)
            {
                using (var order = Controller.ModelFactory.AllOrders.GetOrderDisposable(orderEntity))
                {
                    Reserve.Order = Controller.ModelFactory.AllOrders.TryGetOpenedOrderInfoById(order.Id);
                    if (Reserve.Order == null)
                    {
                        Log.Trace(
                            $"Can not find opened order #{order.Number} ({order.Id}) for reserve #{Reserve.Number} ({Reserve.Id}) (guest came).");
                    }
                    else
                    {
                        Log.Trace(
                            $"Opened order #{order.Number} ({order.Id}) assigned for reserve #{Reserve.Number} ({Reserve.Id}) (guest came).");
                    }

                    // If no real waiter can be ensured, the flow stops before the reserve status
                    // changes or anything is saved.
                    if (!OrderOperationsController.EnsureOrderRealWaiter(order, lockHolder.LockedObjects, true))
                    {
                        Log.Trace(
                            $"Can not ensure real waiter for opened order #{order.Number} ({order.Id}) for reserve #{Reserve.Number} ({Reserve.Id}) (guest came).");
                        return;
                    }

                    Reserve.GuestCame();

                    if (needCheckinCustomerIntoOrder)
                    {
                        TryCheckinCustomerIntoOrderOnCreatingBanquetFromReserve(order, lockHolder.LockedObjects);
                    }

                    if (!ReserveSaveChanges(authUser, lockHolder.LockedObjects))
                    {
                        Log.Trace(
                            $"Can not open order for reserve #{Reserve.Number} ({Reserve.Id}). Can not save changes (guest came).");
                        return;
                    }

                    if (Controller.CurrentUser.Allowed(Permission.CAN_HAVE_ORDERS))
                    {
                        if (Controller.Services.Orders.HasEditPermissions(order.Builder, Controller.CurrentUser))
                        {
                            Log.Trace(
                                $"Navigating to opened order #{order.Number} ({order.Id}) for reserve #{Reserve.Number} ({Reserve.Id}) (guest came).");
                            Controller.ViewManager.NavigateToOrderEdit(order.Id, false, lockHolder.LockedObjects);
                        }
                        else
                        {
                            Log.Trace(
                                $"Can not open order for reserve #{Reserve.Number} ({Reserve.Id}). Not enough rights (guest came).");
                            Controller.ViewManager.NavigateToReservesScreenView();
                        }
                    }
                    else
                    {
                        Controller.ViewManager.NavigateToReservesScreenView();
                    }
                }
            }
        }

        /// <summary>
        /// Predicate that matches the order entity whose id equals the reserve's stored order id;
        /// it is used when saving a restored reserve.
        /// </summary>
        private bool IsReserveOrder(IBaseOrderEntity entity)
        {
               return entity.Id == Reserve.BaseReserve.OrderId;
        }        

        /// <summary>
        /// Brings a closed reserve back to New, which counts as a pending change saved later. With
        /// a linked order, restoring is refused when the order entity is missing, billed, deleted
        /// or closed. For any other order status the user must confirm. A reserve without an order
        /// is restored without a prompt.
        /// </summary>
        private void TryToRestoreReserve()
        {
            if (Reserve.HasOrder)
            {
                var order = Controller.Services.FrontEntities.TryGet<IBaseOrderEntity>(Reserve.BaseReserve.OrderId);
                if (order == null)
                {
                    Log.Debug($"Order with id: '{Reserve.BaseReserve.OrderId}' not found. Restore reserve is unavailable");
                    return;
                }

                switch (order.Status)
                {
                    case OrderStatus.BILL:
                        Controller.MessageBox.ShowWarning(string.Format(BrdLocalResources.ReserveRecoveryIsNotAvailableForBilledOrder, order.Number));
                        return;
                    case OrderStatus.DELETED:
                    case OrderStatus.CLOSED:
                        Controller.MessageBox.ShowWarning(string.Format(BrdLocalResources.ReserveRecoveryIsNotAvailable, order.Number));
                        return;
                    default:
                        if (Controller.MessageBox.ShowYesNo(string.Format(BrdLocalResources.ReserveRecoveryQuestion, order.Number),
                            CommonUILocalResources.Warning) == false) return;
                        break;
                }
            }
            
            Reserve.Status = ReserveStatus.New;
            // The flag makes ReserveSaveChanges unbind the guest from the reserve's order before
            // saving.
            Reserve.IsReserveRestored = true;
        }

        /// <summary>
        /// Turns a plain reserve into a banquet. An order is created with the null waiter and no
        /// multiple-order check, the reserve is converted against it, the customer is checked in
        /// and the reserve is saved. The view goes to order edit only if the save succeeded.
        /// </summary>
        private void ReserveConvertToBanquet(IUser authUser)
        {
            if (!ConfirmChanges())
            {
                return;
            }

            using (var order = CreateOrder(Controller.ModelFactory.NullWaiter, false))
            {
                if (order == null)
                {
                    return;
                }

                using (var orderModel = Controller.ModelFactory.AllOrders.GetOrderDisposable(order.Target))
                {
                    // Combines the new order's creation locks with this screen's locks, so the
                    // conversion, check-in, save and navigation all run under both.
                    var token = order.LockedObjects.Concat(LockedObjectsToken);
                    Reserve.ConvertToBanquet(orderModel, token);

                    TryCheckinCustomerIntoOrderOnCreatingBanquetFromReserve(orderModel, token);

                    if (!ReserveSaveChanges(authUser, token))
                    {
                        return;
                    }

                    Controller.ViewManager.NavigateToOrderEdit(order.Target.Id, false, token);
                }
            }
        }

        #endregion

        #region Private

        /// <summary>
        /// Shows a warning only when tracking found an overlap. The text is chosen by the type of
        /// the overlapping item, not this reserve's type, and is filled with its number, begin,
        /// duration, client and tables.
        /// </summary>
        private void CheckIntersections()
        {
            var intersectionInfo = Reserve.IntersectionInfo;

            if (intersectionInfo == null)
            {
                return;
            }

            var intersectionString = intersectionInfo.Type == ReserveType.Reserve
                ? BrdLocalResources.ReserveIntersection
                : BrdLocalResources.BanquetIntersection;

            Controller.MessageBox.ShowWarning(string.Format(intersectionString,
                intersectionInfo.Number, intersectionInfo.Begin, intersectionInfo.Duration, intersectionInfo.Client,
                intersectionInfo.Tables));
        }

        /// <summary>
        /// Creates an order on the reserve's tables for its guest count and links it back to the
        /// reserve. It returns the order wrapped with the creation locks, or null when adding the
        /// order failed. The flag passed to TryAddOrder is true only when the waiter is the null
        /// waiter, so a null reference gives false. Callers must dispose the result.
        /// </summary>
        private ILockHolder<IBaseOrderEntity> CreateOrder(IWaiterModel waiter, bool checkMultipleOrdersOnTable)
        {
            var lockHolder = OrderOperationsController.TryAddOrder(new TableModelsList(Reserve.Tables),
                waiter, -1, Reserve.GuestCount,
                waiter == Controller.ModelFactory.NullWaiter, checkMultipleOrdersOnTable, Profiler.Empty);

            if (lockHolder == null)
            {
                return null;
            }

            // The order is rebuilt with the reserve id and initial guest amount and saved while
            // the creation locks are still held.
            var orderBuilder = lockHolder.Target.CreateBuilder();
            orderBuilder.ReserveId = Reserve.Id;
            orderBuilder.InitialGuestsAmount = Reserve.GuestCount;
            var order = orderBuilder.ToBaseOrder();
            order.Save(lockHolder.LockedObjects);
            Log.Trace($"Reserve for order #{orderBuilder.Number} ({orderBuilder.Id}) changed to #{Reserve.Number} ({Reserve.Id})");

            return lockHolder.WrapWith(order);
        }

        private bool CheckStartDate()
        {
            // Only a new reserve whose start time has passed asks for confirmation; eating or
            // other statuses always continue.
            if (Reserve.Status == ReserveStatus.New && DateTime.Now > Reserve.DateTime)
            {
                // Cancel returns false, so callers stop before saving, opening an order or
                // printing.
                if (!Controller.MessageBox.ShowOkCancel(BrdLocalResources.IncorrectStartDateMessage,
                    CommonUILocalResources.Attention))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Saves the reserve for authUser and, when a new reserve was saved with an order attached,
        /// links that order back to the reserve. Returns false on a refused guest-count permission,
        /// a missing order entity or a failed order lock; the last two happen after the reserve
        /// itself is already saved.
        /// </summary>
        private bool ReserveSaveChanges(IUser authUser, ILockedObjectsToken token)
        {
            if (authUser == null)
            {
                throw new ArgumentNullException(nameof(authUser));
            }

            IAuthData responsibilityAuthData = null;

            var isNew = Reserve.IsNew;
            // A guest count that differs from the saved one needs CAN_CHANGE_GUEST_COUNT even for
            // a new reserve, and refusing it stops before anything is written.
            if (Reserve.GuestCount != Reserve.BaseReserve.GuestsCount)
            {
                responsibilityAuthData = Controller.MessageBox.ShowCheckPermission(Permission.CAN_CHANGE_GUEST_COUNT);
                if (responsibilityAuthData == null)
                {
                    return false;
                }

                // NOTE: Ответственный указывается только при изменении гостевого состава после сохранения.      
                if (Reserve.IsNew)
                {
                    responsibilityAuthData = null;
                }
            }

            var oldReserveOrder = Reserve.Order;
            // True only for a new reserve that already has an order, for example one attached by
            // "guest came" or the banquet conversion before this save. Only then does the
            // order-side work after the save run.
            var reserveNewOrderAdded = Reserve.IsNew && oldReserveOrder != null;

            // Captured before SaveChanges so the guest-count event receives the value before this
            // save.
            var oldGuestsCount = Reserve.BaseReserve.GuestsCount;
            
            // When personal data consent was explicitly refused, the processing window runs from
            // today to the start of the day after the reserve date; a reserve on day D gets D+1 at
            // midnight. If consent is unset or given, the dates are not touched.
            if (Reserve.Customer.PersonalDataConsent.HasValue && Reserve.Customer.PersonalDataConsent.Value is false)
            {
                Reserve.Customer.ProcessingDateFrom = DateTime.Today;
                Reserve.Customer.ProcessingDateTo = Reserve.DateTime.Date.AddDays(1);
            }

            Reserve.SetModifiedBy(authUser, DateTime.Now);

            if (Reserve.IsReserveRestored)
            {
                // For a restored reserve the guest is unbound from its order under a progress bar,
                // before the reserve is saved.
                var baseOrderEntity = Controller.Services.FrontEntities.GetAll<IBaseOrderEntity>(IsReserveOrder).FirstOrDefault();
                
                if (baseOrderEntity != null)
                {
                    Controller.ViewManager
                        .ExecuteWithProgressBar(
                            () => Controller.Services.CustomerToOrderBinding.UnbindGuestFromOrder(
                                baseOrderEntity.CreateBuilder()), CommonUILocalResources.UnbindCustomer);
                }
            }
            
            Reserve.SaveChanges(token);

            var orderInfo = oldReserveOrder == null
                ? "<none>"
                : $"#{oldReserveOrder.Number} ({oldReserveOrder.Id})";

            Log.Trace(
                $"Reserve saved: #{Reserve.Number} ({Reserve.Id}), New reserve: {isNew}, Banquet: {Reserve.BaseReserve.IsBanquet}. " +
                $"Order: {orderInfo}. Guest: {Reserve.Customer.Id}. Tables: {Reserve.Tables.ToDebugStringSafe()}.");

            // Non-null only for a saved reserve whose guest count changed; the event records the
            // old count and the user who authorised the change.
            if (responsibilityAuthData != null)
            {
                Controller.Services.FrontEvents.FireChangedReserveGuestCount(Reserve.BaseReserve, oldGuestsCount,
                    responsibilityAuthData.User);
            }

            if (!reserveNewOrderAdded)
            {
                return true;
            }

            var orderEntity = Controller.Services.FrontEntities.TryGet<IBaseOrderEntity>(oldReserveOrder.Id);
            if (orderEntity == null)
            {
                return false;
            }

            using (var order = Controller.ModelFactory.AllOrders.GetOrderDisposable(orderEntity))
            {
                using (var locker = Controller.Services.Locks.GetLockSilent(token, order))
                {
                    if (!locker.IsSuccessLock)
                    {
                        return false;
                    }

                    // The order gets the reserve id only after the reserve is saved, because a new
                    // reserve gets its id from that save.
                    order.SetReserveId(Reserve.Id, token);

                    // A new reserve should not have a served order yet, so any real waiter on
                    // the attached order is replaced with the null waiter and the user is told.
                    if (Reserve.Status == ReserveStatus.New
                        && oldReserveOrder.Waiter != Controller.ModelFactory.NullWaiter)
                    {
                        order.ChangeWaiter(
                            Controller.ModelFactory.NullWaiter,
                            token,
                            false);

                        Controller.MessageBox.ShowOk(BrdLocalResources.OnResetOrderWaiterInformationMessage,
                            CommonUILocalResources.Attention);
                    }

                    // Uses the locker's objects so the customer binding saves under the order lock
                    // just taken.
                    TryCheckinCustomerIntoOrderOnCreatingBanquetFromOrder(order, locker.LockedObjects);
                }
            }

            return true;
        }

        /// <summary>
        /// Short-circuits, so nothing is saved when the start-time warning is cancelled.
        /// </summary>
        private bool CheckStartDateAndSaveChanges(IUser authUser, ILockedObjectsToken token)
        {
            return CheckStartDate() && ReserveSaveChanges(authUser, token);
        }

        /// <summary>
        /// Passes with no prompt when there is nothing to save; otherwise the user must press OK.
        /// The edits themselves are saved later by the calling flow.
        /// </summary>
        private bool ConfirmChanges()
        {
            return !NeedSaveModel() || Controller.MessageBox.ShowOkCancel(
                       string.Format(BrdLocalResources.ConfirmChanges, ReserveTypeString),
                       CommonUILocalResources.Confirm);
        }

        /// <summary>
        /// A new reserve for a customer that already exists counts as unsaved even when nothing was
        /// edited. A new reserve with a new customer counts only once it is dirty.
        /// </summary>
        private bool NeedSaveModel()
        {
            return Reserve.IsDirty || (Reserve.IsNew && !Reserve.Customer.IsNew);
        }

        /// <summary>
        /// Intersection tracking, switched on in the constructor, is turned off after the base
        /// cleanup.
        /// </summary>
        protected override void DisposeCore()
        {
            base.DisposeCore();
            Reserve.TrackIntersection = false;
        }

        #endregion
    }
}
