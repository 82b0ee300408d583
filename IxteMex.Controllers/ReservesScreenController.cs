/*
 * Drives the reserves list screen. The constructor subscribes to UI events, and each handler
 * either changes the shared ISelectedDateReservesModel (date range, type filter, period toggle) or
 * forwards create and edit requests to the reserves operations controller. Every date change goes
 * through GetDataForPeriod, which widens the range to whole days before calling SetInterval on the
 * model. DateFrom and DateTo read straight from the model, so they reflect the last interval that
 * was set.
 */
using System;
using IxteMex.Common.Ui.MvcFramework;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Reserves;
using System.Windows;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Core;
using Brarovo.Telemetry;
using Brarovo.Common;

namespace IxteMex.Controllers
{
    /// <summary>
    /// Контроллер для экрана Резервов и банкетов
    /// </summary>
    sealed class ReservesScreenController : Controller, IxteMex.Controllers.Interfaces.IReservesScreenController
    {
        /// <summary>
        /// Shared list model; the operations controller also reads and sets its filter and DateFrom
        /// when creating reserves.
        /// </summary>
        private readonly ISelectedDateReservesModel reserves;
        private readonly Interfaces.IReservesOperationsController reservesOperationsController;

        public ReservesScreenController(ISelectedDateReservesModel reserves)
        {
            // The model is required, because every handler and both date properties dereference
            // it.
            if (reserves == null)
                throw new ArgumentNullException("reserves");

            this.reserves = reserves;

            // The operations controller is fetched once and reused by the edit and create
            // handlers.
            reservesOperationsController = Controllers.GetReservesOperations();

            #region Подписка на события

            Events.ReservesListChangeDay += Events_ReservesListChangeDay;
            Events.ReservesListPreviousDay += Events_ReservesListPreviousDay;
            Events.ReservesListNextDay += Events_ReservesListNextDay;
            Events.ReservesListChangePeriodStart += Events_ReservesListChangePeriodStart;
            Events.ReservesListChangePeriodEnd += Events_ReservesListChangePeriodEnd;

            Events.ReserveEdit += Events_ReserveEdit;

            Events.CreateBanquet += Events_CreateBanquet;
            Events.CreateReserve += Events_CreateReserve;
            Events.SwitchToSectionSchemaClick += Events_SwitchToSectionSchemaClick;

            Events.ShowOnlyReserves += EventsOnShowOnlyReserves;
            Events.ShowOnlyBanquets += EventsOnShowOnlyBanquets;
            Events.ShowAllOrders += EventsOnShowAllOrders;

            Events.ChangeDatePeriodFilter += EventsOnChangeDatePeriodFilter;

            #endregion
        }

        #region Обработчики событий

        /// <summary>
        /// Изменить фильтр отображения банкето на календаре
        /// </summary>
        private void EventsOnChangeDatePeriodFilter(object sender, RoutedEventArgs e)
        {
            // Each event flips the period display flag, so two events in a row restore the
            // original state.
            reserves.ShowReservesForPeriod = !reserves.ShowReservesForPeriod;
        }

        /// <summary>
        /// Отобразить все заказы
        /// </summary>
        private void EventsOnShowAllOrders(object sender, RoutedEventArgs e)
        {
            reserves.SelectedOrderTypeFilter = ReserveFilterCriterion.AllTypes;
        }

        /// <summary>
        /// Отобразить только банкеты
        /// </summary>
        private void EventsOnShowOnlyBanquets(object sender, RoutedEventArgs e)
        {
            reserves.SelectedOrderTypeFilter = ReserveFilterCriterion.TypeBanquet;
        }

        /// <summary>
        /// Отобразить только резервы
        /// </summary>
        private void EventsOnShowOnlyReserves(object sender, RoutedEventArgs e)
        {
            reserves.SelectedOrderTypeFilter = ReserveFilterCriterion.TypeReserve;
        }

        private void Events_ReservesListChangeDay(object sender, RoutedEventArgs e)
        {
            // Cancelling the date popup yields null and leaves the interval as it was.
            var day = ViewManager.ShowDatePopup(reserves.DateFrom);
            if (day != null)
                GetDataForDay(day.Value);
        }

        private void Events_ReservesListPreviousDay(object sender, RoutedEventArgs e)
        {
            // Stepping is relative to DateFrom and collapses any period to a single day. The
            // next-day handler works the same way.
            GetDataForDay(reserves.DateFrom.AddDays(-1));
        }

        private void Events_ReservesListNextDay(object sender, RoutedEventArgs e)
        {
            GetDataForDay(reserves.DateFrom.AddDays(1));
        }

        private void Events_ReservesListChangePeriodStart(object sender, RoutedEventArgs e)
        {
            var dayFrom = ViewManager.ShowDatePopup(reserves.DateFrom);

            if (!dayFrom.HasValue)
                return;

            // If the new start falls after the current end, the end moves to the start. Example:
            // range 10 to 12, new start 15, giving 15 to 15.
            var dayTo = dayFrom.Value.CompareTo(reserves.DateTo) > 0 ? dayFrom.Value : reserves.DateTo;
            GetDataForPeriod(dayFrom.Value, dayTo);
        }

        private void Events_ReservesListChangePeriodEnd(object sender, RoutedEventArgs e)
        {
            var dayTo = ViewManager.ShowDatePopup(reserves.DateTo);

            if (!dayTo.HasValue)
                return;

            // If the new end falls before the current start, the start moves to it. Example: range
            // 10 to 12, new end 8, giving 8 to 8.
            var dayFrom = reserves.DateFrom.CompareTo(dayTo.Value) > 0 ? dayTo.Value : reserves.DateFrom;
            GetDataForPeriod(dayFrom, dayTo.Value);
        }

        private void Events_ReserveEdit(object sender, ModelEventArgs<IReserveModel> e)
        {
            // The operations controller receives the underlying reserve entity, not the view
            // model.
            reservesOperationsController.EditReserve(e.Model.BaseReserve);
        }

        private void Events_CreateReserve(object sender, RoutedEventArgs e)
        {
            // The metric is recorded before the permission check, so denied attempts are counted
            // too.
            BrarovoMetrics.Record("brarovo.reserve.create");

            // The list's search text is used to find or create the customer. Permission is checked
            // inside, because the flag defaults to false.
            reservesOperationsController.CreateReserveAndNavigateToIt(reserves.FilterSearchString);
        }

        private void Events_CreateBanquet(object sender, RoutedEventArgs e)
        {
            BrarovoMetrics.Record("brarovo.banquet.create");

            reservesOperationsController.CreateBanquetAndNavigateToIt(reserves.FilterSearchString);
        }

        private void Events_SwitchToSectionSchemaClick(object sender, RoutedEventArgs e)
        {
            ViewManager.NavigateToRestaurantSectionSchema(true);
        }
        #endregion

        #region Запрос данных

        private void GetDataForDay(DateTime day)
        {
            GetDataForPeriod(day, day);
        }

        private void GetDataForPeriod(DateTime dayFrom, DateTime dayTo)
        {
            // The start is truncated to midnight. The end becomes midnight after dayTo, passed
            // through NudgeDown. Example: dayTo is day D at 18:00, giving D+1 at 00:00 before the
            // nudge.
            dayFrom = dayFrom.Date;
            dayTo = dayTo.Date.AddDays(1).NudgeDown();
            reserves.SetInterval(dayFrom, dayTo);
        }
        #endregion

        public DateTime DateFrom
        {
            get { return reserves.DateFrom; }
        }

        public DateTime DateTo
        {
            get { return reserves.DateTo; }
        }

        /// <summary>
        /// The initial load uses the same whole-day normalisation as the interactive changes.
        /// </summary>
        public void InitialLoadData(DateTime dayFrom, DateTime dayTo)
        {
            GetDataForPeriod(dayFrom, dayTo);
        }
    }
}
