/*
 * Creates reserves and banquets and opens them for editing. It also opens existing reserves, first
 * recovering any that are flagged as corrupted, picks a default start time for new ones, and
 * changes a reserve's date and tables through the section schema popup. The string overloads first
 * resolve a customer from the search text and then hand off to the customer overloads. The
 * customer overloads set the reserve list's type filter, create the entity under a lock holder and
 * navigate while that holder is still open. ReserveChangeTableAndDate writes the new date and
 * tables only after the cooking-place check passes, then warns about overlapping reserves.
 */
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.EntityBuilders.Reserves;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Search;
using Brarovo.Common;
using Brarovo.Data;
using Brarovo.Framework.Common.Log;
using IxteMex.Common;
using IxteMex.Common.Ui.Core;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Reserves;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections;
using IxteMex.Controllers.Core;
using Brarovo.Telemetry;
using Brarovo.Framework.Common;
using IxteMex.Localization.Resources;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Common.Mvp;

namespace IxteMex.Controllers
{
    /// <summary>
    /// Контроллер операций с резервами
    /// </summary>
    public sealed class ReservesOperationsController : OperationsController, Interfaces.IReservesOperationsController
    {
        public void CreateReserveAndNavigateToIt(string search, bool allowSearch = true, bool isEditReservePermissionChecked = false)
        {
            // Skipped when the caller has already checked permission; otherwise a denial shows the
            // reserve-specific message and nothing is created.
            if (!isEditReservePermissionChecked && !CanCreateNewReserveOrBanquet(CommonUILocalResources.ReserveCreationDenied))
                return;

            // With search allowed, the customers operations controller resolves the text;
            // otherwise a new customer entity is built with a fresh Guid and the search text as
            // given.
            var customer = allowSearch
                ? Controllers.GetCustomersOperations().SearchOrGetNewCustomer(search, false, true, SearchCustomersType.Customers)
                : Services.DataFactory.CreateCustomer(Guid.NewGuid(), search).ToCustomer();

            // A null customer ends the flow before any reserve is created.
            if (customer == null)
                return;

            // The customer overload's flag defaults to true, so the permission check is not
            // repeated.
            CreateReserveAndNavigateToIt(customer);
        }

        public void CreateReserveAndNavigateToIt(ICustomerEntity customer, bool isEditReservePermissionChecked = true)
        {
            if (!isEditReservePermissionChecked && !CanCreateNewReserveOrBanquet(CommonUILocalResources.ReserveCreationDenied))
                return;

            // The list filter is switched to reserves before creation, so the list matches the
            // kind of entity being made.
            ModelFactory.SelectedDateReserves.SelectedOrderTypeFilter = ReserveFilterCriterion.TypeReserve;
            // The start time comes from GetNearestSuitableDateTime applied to the list's current
            // DateFrom. The using block disposes the lock holder only after navigation returns, on
            // both the success and the failure path.
            using (var reserveLockHolder = Services.Reserves.CreateReserve(customer, GetNearestSuitableDateTime(ModelFactory.SelectedDateReserves.DateFrom)))
            {
                // If the lock was not obtained, nothing is opened and the holder is still
                // disposed.
                if (!reserveLockHolder.IsSuccessLock)
                    return;

                // The lock holder's locked objects are passed to the edit view together with the
                // new reserve and its customer.
                ViewManager.NavigateToReserveEdit(reserveLockHolder.Target.ToReserve(), customer, reserveLockHolder.LockedObjects);
            }
        }

        public void CreateBanquetAndNavigateToIt(string search, bool allowSearch = true, bool isEditReservePermissionChecked = false)
        {
            // Same gate as for reserves, but with the banquet-specific denial message.
            if (!isEditReservePermissionChecked && !CanCreateNewReserveOrBanquet(CommonUILocalResources.BanquetCreationDenied))
                return;

            // Customer resolution is identical to the reserve path.
            var customer = allowSearch
                ? Controllers.GetCustomersOperations().SearchOrGetNewCustomer(search, false, true, SearchCustomersType.Customers)
                : Services.DataFactory.CreateCustomer(Guid.NewGuid(), search).ToCustomer();

            if (customer == null)
                return;

            CreateBanquetAndNavigateToIt(customer);
        }

        public void CreateBanquetAndNavigateToIt(ICustomerEntity customer, bool isEditReservePermissionChecked = true)
        {
            if (!isEditReservePermissionChecked && !CanCreateNewReserveOrBanquet(CommonUILocalResources.BanquetCreationDenied))
                return;

            // The banquet path differs from the reserve path only in this filter value and in the
            // CreateBanquet call below.
            ModelFactory.SelectedDateReserves.SelectedOrderTypeFilter = ReserveFilterCriterion.TypeBanquet;
            using (var reserveLockHolder = Services.Reserves.CreateBanquet(customer, GetNearestSuitableDateTime(ModelFactory.SelectedDateReserves.DateFrom)))
            {
                if (!reserveLockHolder.IsSuccessLock)
                    return;
                
                ViewManager.NavigateToReserveEdit(reserveLockHolder.Target.ToReserve(), customer, reserveLockHolder.LockedObjects);
            }
        }

        /// <summary>
        /// Rule: edit permission grants at once. Having neither permission shows a message and
        /// refuses. View-only permission asks for edit permission through ShowCheckPermission, and
        /// any non-null result counts as granted.
        /// </summary>
        private static bool CanCreateNewReserveOrBanquet(string noPermissionMessage)
        {
            if (CurrentUser.Allowed(Permission.CAN_EDIT_RESERVES))
                return true;
            
            if (!CurrentUser.Allowed(Permission.CAN_VIEW_RESERVES))
            {
                MessageBox.ShowOk(noPermissionMessage, CommonUILocalResources.Reserves);
                return false;
            }

            return MessageBox.ShowCheckPermission(Permission.CAN_EDIT_RESERVES) != null;
        }

        public void EditReserve(IReserveEntity reserve)
        {
            // Either view or edit permission is enough to open a reserve. Without both, it returns
            // silently with no message.
            if (!CurrentUser.AllowedAny(Permission.CAN_VIEW_RESERVES, Permission.CAN_EDIT_RESERVES))
                return;

            if (reserve.IsCorruptedByCashCleaning())
            {
                var orderId = reserve.OrderId != Guid.Empty
                    ? $"{reserve.OrderId}"
                    : "<none>";

                Log.Trace($"Reserve #{reserve.Number}({reserve.Id}) with order {orderId} corrupted");

                // Cancelling the recovery prompt leaves the corrupted reserve unopened.
                if (!MessageBox.ShowOkCancel(BrdLocalResources.RecoverCorruptedBanquetMessage, BrdLocalResources.BanquetCorruptedTitle))
                    return;

                Log.Trace($"Trying to recover reserve #{reserve.Number}({reserve.Id}) with order {orderId}");
                // A failed recovery is only logged, and the reserve is not opened.
                if (!Services.Reserves.Recover(reserve))
                {
                    Log.Trace($"Cannot recover reserve #{reserve.Number}({reserve.Id}) with order {orderId}");
                    return;
                }
                
                // The reserve is reloaded after recovery so that navigation and the log use the
                // recovered entity. The order id is recomputed from it as well.
                reserve = Services.FrontEntities.Get<IReserveEntity>(reserve.Id);

                orderId = reserve.OrderId != Guid.Empty
                    ? $"{reserve.OrderId}"
                    : "<none>";

                Log.Trace($"Reserve #{reserve.Number}({reserve.Id}) with order {orderId} recovered");
            }

            var customer = Services.CommonEntities.Get<ICustomerEntity>(reserve.CustomerId);
            // Existing reserves are opened with an empty lock token, unlike the creation paths,
            // which pass the holder's locked objects.
            ViewManager.NavigateToReserveEdit(reserve, customer, LockedObjectsTokenExtensions.Empty);
        }

        /// <summary>
        /// Выполнить проверку и корректировку даты
        /// </summary>
        /// <param name="preferredDate">Выбранная дата.</param>
        public DateTime GetNearestSuitableDateTime(DateTime? preferredDate)
        {
            // DefaultReserveStart is added to a date, so it acts as a time-of-day offset.
            var defaultReserveStart = Services.Config.CafeSetup.Instance.ReservesSettings.DefaultReserveStart;

            var now = DateTime.Now;

            // Only a preferred date strictly after today is honoured; null, today or a past date
            // falls back to today. Example: preferred date is tomorrow and the default start is
            // 12:00, giving tomorrow at 12:00, which is returned unchanged.
            var preferredDateTime = (preferredDate.HasValue && preferredDate.Value.Date > now.Date)
                ? preferredDate.Value.Date + defaultReserveStart
                : now.Date + defaultReserveStart;

            // Example: now is 14:10 and the default start is 12:00, so today at 12:00 is already
            // past. The result becomes 15:10, which is then passed to RoundToMinutes with 15.
            if (preferredDateTime < now)
            {
                preferredDateTime = now.AddHours(1);
                preferredDateTime = preferredDateTime.RoundToMinutes(15);
            }

            return preferredDateTime;
        }

        /// <summary>
        /// Изменить дату и столики в резерве
        /// </summary>
        /// <param name="reserve">Резерв</param>
        /// <returns>
        /// true - операция была выполнена успешно
        /// false - была нажата кнопка отмены в выборе столиков
        /// </returns>
        public bool ReserveChangeTableAndDate(IReserveModel reserve)
        {
            // An overtime reserve may keep its own, possibly past, date as the lower bound; any
            // other reserve is bounded by the current time.
            var minDate = reserve.TimeStatus == ReserveTimeStatus.Overtime ? reserve.DateTime : DateTime.Now;
            // The popup returns a nullable pair of the chosen date and tables, and null means it
            // was cancelled.
            var result = ViewManager.ShowReservesSectionSchema(reserve.DateTime, minDate, reserve.Tables);

            if(result == null)
                return false; // нажата отмена

            var date = result.Value.First;
            var selectedTables = result.Value.Second;

            // A start in the past only triggers a warning; the change still goes ahead.
            if (DateTime.Now > date)
            {
                MessageBox.ShowWarning(BrdLocalResources.IncorrectStartDateMessage);
            }

            try
            {
                // Если изменился зал, то нужно проверить может ли весь заказ быть перенесен в новый зал
                if (reserve.Order != null && reserve.Tables.Count > 0)
                {
                    // The restaurant section of the reserve's first current table is compared with
                    // the section of the new selection. Cooking places are recalculated only when
                    // the section changes.
                    var orderInProcess = reserve.Tables[0].Section.RestaurantSection;
                    var destinationSection = selectedTables.Section.RestaurantSection;
                    if (!destinationSection.Equals(orderInProcess))
                    {
                        // If the order is not found, recalculation is skipped and the table change
                        // proceeds.
                        var order = Services.FrontEntities.TryGet<IBaseOrderEntity>(reserve.Order.Id);
                        if (order != null)
                            reserve.CookingPlaceDictionary = Services.Orders.CollectCookingPlaces(order.Builder.Items, destinationSection);
                    }
                }
            }
            catch (CookingPlaceTypeNotConfiguredException ex)
            {
                // The error names the destination section and appends the exception text.
                // Returning false here leaves the reserve's date and tables unchanged.
                MessageBox.ShowError(string.Format(OrderMoveOperationsLocalResources.MoveToAnotherRestoranSectionFormat, selectedTables.Section.RestaurantSection.Name) + " " + ex.Message);
                return false;
            }

            // Date and tables are assigned only after every check above has passed.
            reserve.DateTime = date;
            reserve.Tables.Set(selectedTables);

            // Intersections are checked after assignment, because the model's IntersectionInfo
            // reflects the newly set date and tables.
            CheckIntersections(reserve);
            return true;
        }

        /// <summary>
        /// Shows a warning when the model reports an overlap with another reserve or banquet. A
        /// null IntersectionInfo means there is no overlap and no message.
        /// </summary>
        private static void CheckIntersections(IReserveModel reserve)
        {
            var reservesIntersectionInfo = reserve.IntersectionInfo;
            if (reservesIntersectionInfo == null)
                return;

            // The message template depends on the type of the overlapping entry, and all of its
            // details fill the placeholders.
            MessageBox.ShowWarning(string.Format(reservesIntersectionInfo.Type == ReserveType.Reserve
                    ? BrdLocalResources.ReserveIntersection
                    : BrdLocalResources.BanquetIntersection,
                reservesIntersectionInfo.Number,
                reservesIntersectionInfo.Begin,
                reservesIntersectionInfo.Duration,
                reservesIntersectionInfo.Client,
                reservesIntersectionInfo.Tables));
        }
    }
}
