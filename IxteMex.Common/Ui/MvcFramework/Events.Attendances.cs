namespace IxteMex.Common.Ui.MvcFramework
{
    using System;
    using System.Windows;
    using ModelInterfaces;
    using ModelInterfaces.TimeManagement;

    /// <summary>Класс для хранения событий и методов их вызова объявленных в слоях представления.</summary>
    public static partial class Events
    {
        /// <summary>
        /// Событие: выбрали отчет.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IReportsItemReportModel>> PreviewReportsItemClick
        {
            // The preview handler goes under ReportsItemClickKey, the same key the report-choice
            // event uses. Preview and regular handlers for one event therefore share a key and
            // differ only in which registration method stores them. This preview event is
            // internal, so only this assembly can subscribe to it.
            add { AddPreviewHandler(ReportsItemClickKey, value); }
            // Removal must name the same key used when adding, or the handler stays registered.
            // Keep the add and remove accessors on one key when renaming.
            remove { RemovePreviewHandler(ReportsItemClickKey, value); }
        }

        /// <summary>
        /// Событие: изменили тип списания.
        /// </summary>
        public static void OnWriteoffTypeChanged(object sender, WriteoffTypeInfo e)
            => RaiseEvent(WriteoffTypeChangedKey, "WriteoffTypeChanged", sender, new ModelEventArgs<WriteoffTypeInfo>(e));
        /// <summary>
        /// Событие: изменили тип списания.
        /// </summary>
        public static void OnWriteoffTypeChanged(object sender, RoutedEventArgs e)
            => RaiseRoutedEvent<WriteoffTypeInfo>(WriteoffTypeChangedKey, "WriteoffTypeChanged", sender, e);
        /// <summary>
        /// Событие: изменили тип списания.
        /// </summary>
        public static void OnWriteoffTypeChanged(object sender)
            => RaiseEvent(WriteoffTypeChangedKey, "WriteoffTypeChanged", sender, RoutedEventArgsEmpty);
        /// <summary>
        /// Событие: изменили тип списания.
        /// </summary>
        public static event EventHandler<ModelEventArgs<WriteoffTypeInfo>> WriteoffTypeChanged
        {
            // The handler type is ModelEventArgs<WriteoffTypeInfo> because the first
            // OnWriteoffTypeChanged overload wraps the WriteoffTypeInfo in that type before
            // raising. If the event's argument type changes, the wrapping in that overload must
            // change with it.
            add { AddHandler(WriteoffTypeChangedKey, value); }
            // The remove accessor takes the same key as the add accessor above. A mismatch would
            // leave subscribers attached after they try to detach.
            remove { RemoveHandler(WriteoffTypeChangedKey, value); }
        }
        /// <summary>
        /// Событие: изменили тип списания.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<WriteoffTypeInfo>> PreviewWriteoffTypeChanged
        {
            // The preview subscription shares WriteoffTypeChangedKey with the public
            // WriteoffTypeChanged event. Raising under that key reaches both kinds of handler. The
            // preview variant stays internal so outside code can only subscribe to the regular
            // stage.
            add { AddPreviewHandler(WriteoffTypeChangedKey, value); }
            // The key here must match the one in the add accessor above.
            remove { RemovePreviewHandler(WriteoffTypeChangedKey, value); }
        }

        /// <summary>
        /// Событие: выбрали тип списания.
        /// </summary>
        public static void OnWriteoffTypeSelected(object sender, RoutedEventArgs e)
            => RaiseEvent(WriteoffTypeSelectedKey, "WriteoffTypeSelected", sender, e);
        /// <summary>
        /// Событие: выбрали тип списания.
        /// </summary>
        public static void OnWriteoffTypeSelected(object sender)
            => RaiseEvent(WriteoffTypeSelectedKey, "WriteoffTypeSelected", sender, RoutedEventArgsEmpty);
        /// <summary>
        /// Событие: выбрали тип списания.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> WriteoffTypeSelected
        {
            // Unlike WriteoffTypeChanged, this event carries plain RoutedEventArgs. Both
            // OnWriteoffTypeSelected overloads pass the arguments through unwrapped. The
            // one-argument overload substitutes RoutedEventArgsEmpty, so handlers must not assume
            // a meaningful RoutedEvent or Source.
            add { AddHandler(WriteoffTypeSelectedKey, value); }
            // The key must stay paired with the add accessor above, or removal will not find the
            // handler.
            remove { RemoveHandler(WriteoffTypeSelectedKey, value); }
        }
        /// <summary>
        /// Событие: выбрали тип списания.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewWriteoffTypeSelected
        {
            // Shares WriteoffTypeSelectedKey with the public event, so the two stages stay tied to
            // one raise call.
            add { AddPreviewHandler(WriteoffTypeSelectedKey, value); }
            remove { RemovePreviewHandler(WriteoffTypeSelectedKey, value); }
        }

        /// <summary>
        /// Событие: главная касса доступна.
        /// </summary>
        public static void OnMainCashAvailable(object sender, RoutedEventArgs e)
            => RaiseEvent(MainCashAvailableKey, "MainCashAvailable", sender, e);
        /// <summary>
        /// Событие: главная касса доступна.
        /// </summary>
        public static void OnMainCashAvailable(object sender)
            => RaiseEvent(MainCashAvailableKey, "MainCashAvailable", sender, RoutedEventArgsEmpty);
        /// <summary>
        /// Событие: главная касса доступна.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> MainCashAvailable
        {
            // Handlers get RoutedEventArgsEmpty when the event is raised with the sender-only
            // overload. The args then give no information about what triggered the change in cash
            // availability.
            add { AddHandler(MainCashAvailableKey, value); }
            // Unsubscribe with the same delegate instance that was added. A new lambda with the
            // same body is a different delegate.
            remove { RemoveHandler(MainCashAvailableKey, value); }
        }
        /// <summary>
        /// Событие: главная касса доступна.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewMainCashAvailable
        {
            // Uses MainCashAvailableKey, the same key as the public MainCashAvailable event.
            add { AddPreviewHandler(MainCashAvailableKey, value); }
            remove { RemovePreviewHandler(MainCashAvailableKey, value); }
        }

        /// <summary>
        /// Событие: завершение работы из дополнительных операций.
        /// </summary>
        public static void OnShutdownFromAdditionalOperations(object sender, RoutedEventArgs e)
            => RaiseEvent(ShutdownFromAdditionalOperationsKey, "ShutdownFromAdditionalOperations", sender, e);
        /// <summary>
        /// Событие: завершение работы из дополнительных операций.
        /// </summary>
        public static void OnShutdownFromAdditionalOperations(object sender)
            => RaiseEvent(ShutdownFromAdditionalOperationsKey, "ShutdownFromAdditionalOperations", sender, RoutedEventArgsEmpty);
        /// <summary>
        /// Событие: завершение работы из дополнительных операций.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShutdownFromAdditionalOperations
        {
            // There are several shutdown events: from additional operations, from the
            // main-cash-unavailable popup, and from the login view. Each has its own key, so a
            // handler attached here is not called for the other two shutdown paths.
            add { AddHandler(ShutdownFromAdditionalOperationsKey, value); }
            // The key must stay identical to the add accessor, or the handler will keep receiving
            // shutdown notifications.
            remove { RemoveHandler(ShutdownFromAdditionalOperationsKey, value); }
        }
        /// <summary>
        /// Событие: завершение работы из дополнительных операций.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewShutdownFromAdditionalOperations
        {
            // Internal preview stage for the same ShutdownFromAdditionalOperationsKey.
            add { AddPreviewHandler(ShutdownFromAdditionalOperationsKey, value); }
            remove { RemovePreviewHandler(ShutdownFromAdditionalOperationsKey, value); }
        }

        /// <summary>
        /// Событие: завершение работы из окна недоступности главной кассы.
        /// </summary>
        public static void OnShutdownFromMainCashUnavailablePopup(object sender, RoutedEventArgs e)
            => RaiseEvent(ShutdownFromMainCashUnavailablePopupKey, "ShutdownFromMainCashUnavailablePopup", sender, e);
        /// <summary>
        /// Событие: завершение работы из окна недоступности главной кассы.
        /// </summary>
        public static void OnShutdownFromMainCashUnavailablePopup(object sender)
            => RaiseEvent(ShutdownFromMainCashUnavailablePopupKey, "ShutdownFromMainCashUnavailablePopup", sender, RoutedEventArgsEmpty);
        /// <summary>
        /// Событие: завершение работы из окна недоступности главной кассы.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShutdownFromMainCashUnavailablePopup
        {
            // Raised separately from the other shutdown events, under
            // ShutdownFromMainCashUnavailablePopupKey. Code that must react to every shutdown
            // source has to subscribe to each event.
            add { AddHandler(ShutdownFromMainCashUnavailablePopupKey, value); }
            // Pairs with the add accessor above on the same key.
            remove { RemoveHandler(ShutdownFromMainCashUnavailablePopupKey, value); }
        }
        /// <summary>
        /// Событие: завершение работы из окна недоступности главной кассы.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewShutdownFromMainCashUnavailablePopup
        {
            // Shares ShutdownFromMainCashUnavailablePopupKey with the public event.
            add { AddPreviewHandler(ShutdownFromMainCashUnavailablePopupKey, value); }
            remove { RemovePreviewHandler(ShutdownFromMainCashUnavailablePopupKey, value); }
        }

        /// <summary>
        /// Событие: завершение работы с экрана входа.
        /// </summary>
        public static void OnShutdownFromLoginView(object sender, RoutedEventArgs e)
            => RaiseEvent(ShutdownFromLoginViewKey, "ShutdownFromLoginView", sender, e);
        /// <summary>
        /// Событие: завершение работы с экрана входа.
        /// </summary>
        public static void OnShutdownFromLoginView(object sender)
            => RaiseEvent(ShutdownFromLoginViewKey, "ShutdownFromLoginView", sender, RoutedEventArgsEmpty);
        /// <summary>
        /// Событие: завершение работы с экрана входа.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShutdownFromLoginView
        {
            // Login-view shutdown has its own key. Subscribers to the other shutdown events do not
            // see it.
            add { AddHandler(ShutdownFromLoginViewKey, value); }
            remove { RemoveHandler(ShutdownFromLoginViewKey, value); }
        }
        /// <summary>
        /// Событие: завершение работы с экрана входа.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewShutdownFromLoginView
        {
            // Internal preview registration under ShutdownFromLoginViewKey.
            add { AddPreviewHandler(ShutdownFromLoginViewKey, value); }
            remove { RemovePreviewHandler(ShutdownFromLoginViewKey, value); }
        }

        /// <summary>
        /// Событие: нажали на изображение логотипа.
        /// </summary>
        public static void OnImageLogoClick(object sender, RoutedEventArgs e)
            => RaiseEvent(ImageLogoClickKey, "ImageLogoClick", sender, e);
        /// <summary>
        /// Событие: нажали на изображение логотипа.
        /// </summary>
        public static void OnImageLogoClick(object sender)
            => RaiseEvent(ImageLogoClickKey, "ImageLogoClick", sender, RoutedEventArgsEmpty);
        /// <summary>
        /// Событие: нажали на изображение логотипа.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ImageLogoClick
        {
            // The event name string "ImageLogoClick" passed to RaiseEvent matches the event name.
            // Keep the two in step when renaming.
            add { AddHandler(ImageLogoClickKey, value); }
            remove { RemoveHandler(ImageLogoClickKey, value); }
        }
        /// <summary>
        /// Событие: нажали на изображение логотипа.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewImageLogoClick
        {
            // Same key as ImageLogoClick, so preview handlers and public handlers belong to one
            // raise.
            add { AddPreviewHandler(ImageLogoClickKey, value); }
            remove { RemovePreviewHandler(ImageLogoClickKey, value); }
        }

        /// <summary>
        /// Событие: показать экран курьеров.
        /// </summary>
        public static void OnShowCouriersScreen(object sender, RoutedEventArgs e)
            => RaiseEvent(ShowCouriersScreenKey, "ShowCouriersScreen", sender, e);
        /// <summary>
        /// Событие: показать экран курьеров.
        /// </summary>
        public static void OnShowCouriersScreen(object sender)
            => RaiseEvent(ShowCouriersScreenKey, "ShowCouriersScreen", sender, RoutedEventArgsEmpty);
        /// <summary>
        /// Событие: показать экран курьеров.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowCouriersScreen
        {
            // The event uses ShowCouriersScreenKey for both the add and remove paths.
            add { AddHandler(ShowCouriersScreenKey, value); }
            remove { RemoveHandler(ShowCouriersScreenKey, value); }
        }
        /// <summary>
        /// Событие: показать экран курьеров.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewShowCouriersScreen
        {
            // Internal preview stage under ShowCouriersScreenKey.
            add { AddPreviewHandler(ShowCouriersScreenKey, value); }
            remove { RemovePreviewHandler(ShowCouriersScreenKey, value); }
        }

        /// <summary>
        /// Событие: выбрали окно должностей.
        /// </summary>
        public static void OnShowAllEmployeePositions(object sender, RoutedEventArgs e)
            => RaiseEvent(ShowAllEmployeePositionsKey, "ShowAllEmployeePositions", sender, e);
        /// <summary>
        /// Событие: выбрали окно должностей.
        /// </summary>
        public static void OnShowAllEmployeePositions(object sender)
            => RaiseEvent(ShowAllEmployeePositionsKey, "ShowAllEmployeePositions", sender, RoutedEventArgsEmpty);
        /// <summary>
        /// Событие: выбрали окно должностей.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowAllEmployeePositions
        {
            // Opens the positions window. Choosing a single position is a separate event,
            // EmployeePositionClick, on its own key.
            add { AddHandler(ShowAllEmployeePositionsKey, value); }
            remove { RemoveHandler(ShowAllEmployeePositionsKey, value); }
        }
        /// <summary>
        /// Событие: выбрали окно должностей.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewShowAllEmployeePositions
        {
            // Shares ShowAllEmployeePositionsKey with the public event.
            add { AddPreviewHandler(ShowAllEmployeePositionsKey, value); }
            remove { RemovePreviewHandler(ShowAllEmployeePositionsKey, value); }
        }

        /// <summary>
        /// Событие: выбрали одну из должностей.
        /// </summary>
        public static void OnEmployeePositionClick(object sender, IEmployeePositionModel e)
            => RaiseEvent(EmployeePositionClickKey, "EmployeePositionClick", sender, new ModelEventArgs<IEmployeePositionModel>(e));
        /// <summary>
        /// Событие: выбрали одну из должностей.
        /// </summary>
        public static void OnEmployeePositionClick(object sender, RoutedEventArgs e)
            => RaiseRoutedEvent<IEmployeePositionModel>(EmployeePositionClickKey, "EmployeePositionClick", sender, e);
        /// <summary>
        /// Событие: выбрали одну из должностей.
        /// </summary>
        public static void OnEmployeePositionClick(object sender)
            => RaiseEvent(EmployeePositionClickKey, "EmployeePositionClick", sender, RoutedEventArgsEmpty);
        /// <summary>
        /// Событие: выбрали одну из должностей.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IEmployeePositionModel>> EmployeePositionClick
        {
            // The typed overload wraps IEmployeePositionModel in ModelEventArgs. The
            // RoutedEventArgs overload goes through RaiseRoutedEvent<IEmployeePositionModel>.
            // Handlers of this event are typed for ModelEventArgs<IEmployeePositionModel>, so the
            // model type in both overloads must match this declaration.
            add { AddHandler(EmployeePositionClickKey, value); }
            remove { RemoveHandler(EmployeePositionClickKey, value); }
        }
        /// <summary>
        /// Событие: выбрали одну из должностей.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IEmployeePositionModel>> PreviewEmployeePositionClick
        {
            // The internal preview uses the same EmployeePositionClickKey and the same argument
            // type as the public event.
            add { AddPreviewHandler(EmployeePositionClickKey, value); }
            remove { RemovePreviewHandler(EmployeePositionClickKey, value); }
        }

        /// <summary>
        /// Событие: нажали на кнопку смены учетной даты для явок.
        /// </summary>
        public static void OnChangeAccountingDateForAttendances(object sender, IEmployeesAttendancesModel e)
            => RaiseEvent(ChangeAccountingDateForAttendancesKey, "ChangeAccountingDateForAttendances", sender, new ModelEventArgs<IEmployeesAttendancesModel>(e));
        /// <summary>
        /// Событие: нажали на кнопку смены учетной даты для явок.
        /// </summary>
        public static void OnChangeAccountingDateForAttendances(object sender, RoutedEventArgs e)
            => RaiseRoutedEvent<IEmployeesAttendancesModel>(ChangeAccountingDateForAttendancesKey, "ChangeAccountingDateForAttendances", sender, e);
        /// <summary>
        /// Событие: нажали на кнопку смены учетной даты для явок.
        /// </summary>
        public static void OnChangeAccountingDateForAttendances(object sender)
            => RaiseEvent(ChangeAccountingDateForAttendancesKey, "ChangeAccountingDateForAttendances", sender, RoutedEventArgsEmpty);
        /// <summary>
        /// Событие: нажали на кнопку смены учетной даты для явок.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IEmployeesAttendancesModel>> ChangeAccountingDateForAttendances
        {
            // Handlers receive an IEmployeesAttendancesModel, the whole attendance list.
            // ChangeAccountingDateForEmployee carries a single IEmployeeModel instead. The two
            // events use different keys, so one does not trigger the other.
            add { AddHandler(ChangeAccountingDateForAttendancesKey, value); }
            remove { RemoveHandler(ChangeAccountingDateForAttendancesKey, value); }
        }
        /// <summary>
        /// Событие: нажали на кнопку смены учетной даты для явок.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IEmployeesAttendancesModel>> PreviewChangeAccountingDateForAttendances
        {
            // Preview registration under ChangeAccountingDateForAttendancesKey.
            add { AddPreviewHandler(ChangeAccountingDateForAttendancesKey, value); }
            remove { RemovePreviewHandler(ChangeAccountingDateForAttendancesKey, value); }
        }

        /// <summary>
        /// Событие: нажали на кнопку предыдущего дня.
        /// </summary>
        public static void OnShowAttendancesForPreviousDay(object sender, RoutedEventArgs e)
            => RaiseEvent(ShowAttendancesForPreviousDayKey, "ShowAttendancesForPreviousDay", sender, e);
        /// <summary>
        /// Событие: нажали на кнопку предыдущего дня.
        /// </summary>
        public static void OnShowAttendancesForPreviousDay(object sender)
            => RaiseEvent(ShowAttendancesForPreviousDayKey, "ShowAttendancesForPreviousDay", sender, RoutedEventArgsEmpty);
        /// <summary>
        /// Событие: нажали на кнопку предыдущего дня.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowAttendancesForPreviousDay
        {
            // Previous-day and next-day navigation are separate events with separate keys. A
            // handler that should follow both directions must subscribe to both.
            add { AddHandler(ShowAttendancesForPreviousDayKey, value); }
            remove { RemoveHandler(ShowAttendancesForPreviousDayKey, value); }
        }
        /// <summary>
        /// Событие: нажали на кнопку предыдущего дня.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewShowAttendancesForPreviousDay
        {
            // Shares ShowAttendancesForPreviousDayKey with the public event.
            add { AddPreviewHandler(ShowAttendancesForPreviousDayKey, value); }
            remove { RemovePreviewHandler(ShowAttendancesForPreviousDayKey, value); }
        }

        /// <summary>
        /// Событие: нажали на кнопку следующего дня.
        /// </summary>
        public static void OnShowAttendancesForNextDay(object sender, RoutedEventArgs e)
            => RaiseEvent(ShowAttendancesForNextDayKey, "ShowAttendancesForNextDay", sender, e);
        /// <summary>
        /// Событие: нажали на кнопку следующего дня.
        /// </summary>
        public static void OnShowAttendancesForNextDay(object sender)
            => RaiseEvent(ShowAttendancesForNextDayKey, "ShowAttendancesForNextDay", sender, RoutedEventArgsEmpty);
        /// <summary>
        /// Событие: нажали на кнопку следующего дня.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowAttendancesForNextDay
        {
            // Next-day counterpart of ShowAttendancesForPreviousDay, raised under its own key.
            add { AddHandler(ShowAttendancesForNextDayKey, value); }
            remove { RemoveHandler(ShowAttendancesForNextDayKey, value); }
        }
        /// <summary>
        /// Событие: нажали на кнопку следующего дня.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewShowAttendancesForNextDay
        {
            // Internal preview under ShowAttendancesForNextDayKey.
            add { AddPreviewHandler(ShowAttendancesForNextDayKey, value); }
            remove { RemovePreviewHandler(ShowAttendancesForNextDayKey, value); }
        }

        /// <summary>
        /// Событие: нажали на кнопку обновить данные.
        /// </summary>
        public static void OnUpdateAttendancesFromServer(object sender, RoutedEventArgs e)
            => RaiseEvent(UpdateAttendancesFromServerKey, "UpdateAttendancesFromServer", sender, e);
        /// <summary>
        /// Событие: нажали на кнопку обновить данные.
        /// </summary>
        public static void OnUpdateAttendancesFromServer(object sender)
            => RaiseEvent(UpdateAttendancesFromServerKey, "UpdateAttendancesFromServer", sender, RoutedEventArgsEmpty);
        /// <summary>
        /// Событие: нажали на кнопку обновить данные.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> UpdateAttendancesFromServer
        {
            // Carries no model. Handlers only learn that a refresh was requested, through plain
            // RoutedEventArgs.
            add { AddHandler(UpdateAttendancesFromServerKey, value); }
            remove { RemoveHandler(UpdateAttendancesFromServerKey, value); }
        }
        /// <summary>
        /// Событие: нажали на кнопку обновить данные.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewUpdateAttendancesFromServer
        {
            // Shares UpdateAttendancesFromServerKey with the public event.
            add { AddPreviewHandler(UpdateAttendancesFromServerKey, value); }
            remove { RemovePreviewHandler(UpdateAttendancesFromServerKey, value); }
        }

        /// <summary>
        /// Событие: выбрали явки конкретного сотрудника.
        /// </summary>
        public static void OnEmployeeAttendancesClick(object sender, IEmployeeModel e)
            => RaiseEvent(EmployeeAttendancesClickKey, "EmployeeAttendancesClick", sender, new ModelEventArgs<IEmployeeModel>(e));
        /// <summary>
        /// Событие: выбрали явки конкретного сотрудника.
        /// </summary>
        public static void OnEmployeeAttendancesClick(object sender, RoutedEventArgs e)
            => RaiseRoutedEvent<IEmployeeModel>(EmployeeAttendancesClickKey, "EmployeeAttendancesClick", sender, e);
        /// <summary>
        /// Событие: выбрали явки конкретного сотрудника.
        /// </summary>
        public static void OnEmployeeAttendancesClick(object sender)
            => RaiseEvent(EmployeeAttendancesClickKey, "EmployeeAttendancesClick", sender, RoutedEventArgsEmpty);
        /// <summary>
        /// Событие: выбрали явки конкретного сотрудника.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IEmployeeModel>> EmployeeAttendancesClick
        {
            // AddAttendance and ChangeAccountingDateForEmployee also use the IEmployeeModel
            // argument type. Each has its own key, so the argument type alone does not tell the
            // events apart.
            add { AddHandler(EmployeeAttendancesClickKey, value); }
            remove { RemoveHandler(EmployeeAttendancesClickKey, value); }
        }
        /// <summary>
        /// Событие: выбрали явки конкретного сотрудника.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IEmployeeModel>> PreviewEmployeeAttendancesClick
        {
            // Preview registration for EmployeeAttendancesClickKey.
            add { AddPreviewHandler(EmployeeAttendancesClickKey, value); }
            remove { RemovePreviewHandler(EmployeeAttendancesClickKey, value); }
        }

        /// <summary>
        /// Событие: нажали на кнопку смены учетной даты для сотрудника.
        /// </summary>
        public static void OnChangeAccountingDateForEmployee(object sender, IEmployeeModel e)
            => RaiseEvent(ChangeAccountingDateForEmployeeKey, "ChangeAccountingDateForEmployee", sender, new ModelEventArgs<IEmployeeModel>(e));
        /// <summary>
        /// Событие: нажали на кнопку смены учетной даты для сотрудника.
        /// </summary>
        public static void OnChangeAccountingDateForEmployee(object sender, RoutedEventArgs e)
            => RaiseRoutedEvent<IEmployeeModel>(ChangeAccountingDateForEmployeeKey, "ChangeAccountingDateForEmployee", sender, e);
        /// <summary>
        /// Событие: нажали на кнопку смены учетной даты для сотрудника.
        /// </summary>
        public static void OnChangeAccountingDateForEmployee(object sender)
            => RaiseEvent(ChangeAccountingDateForEmployeeKey, "ChangeAccountingDateForEmployee", sender, RoutedEventArgsEmpty);
        /// <summary>
        /// Событие: нажали на кнопку смены учетной даты для сотрудника.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IEmployeeModel>> ChangeAccountingDateForEmployee
        {
            // Carries a single employee. The list-wide date change is
            // ChangeAccountingDateForAttendances.
            add { AddHandler(ChangeAccountingDateForEmployeeKey, value); }
            remove { RemoveHandler(ChangeAccountingDateForEmployeeKey, value); }
        }
        /// <summary>
        /// Событие: нажали на кнопку смены учетной даты для сотрудника.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IEmployeeModel>> PreviewChangeAccountingDateForEmployee
        {
            // Internal preview under ChangeAccountingDateForEmployeeKey.
            add { AddPreviewHandler(ChangeAccountingDateForEmployeeKey, value); }
            remove { RemovePreviewHandler(ChangeAccountingDateForEmployeeKey, value); }
        }

        /// <summary>
        /// Событие: нажали кнопку добавления явки.
        /// </summary>
        public static void OnAddAttendance(object sender, IEmployeeModel e)
            => RaiseEvent(AddAttendanceKey, "AddAttendance", sender, new ModelEventArgs<IEmployeeModel>(e));
        /// <summary>
        /// Событие: нажали кнопку добавления явки.
        /// </summary>
        public static void OnAddAttendance(object sender, RoutedEventArgs e)
            => RaiseRoutedEvent<IEmployeeModel>(AddAttendanceKey, "AddAttendance", sender, e);
        /// <summary>
        /// Событие: нажали кнопку добавления явки.
        /// </summary>
        public static void OnAddAttendance(object sender)
            => RaiseEvent(AddAttendanceKey, "AddAttendance", sender, RoutedEventArgsEmpty);
        /// <summary>
        /// Событие: нажали кнопку добавления явки.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IEmployeeModel>> AddAttendance
        {
            // The employee for the new attendance arrives as ModelEventArgs<IEmployeeModel> when
            // raised through the typed overload.
            add { AddHandler(AddAttendanceKey, value); }
            remove { RemoveHandler(AddAttendanceKey, value); }
        }
        /// <summary>
        /// Событие: нажали кнопку добавления явки.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IEmployeeModel>> PreviewAddAttendance
        {
            // Shares AddAttendanceKey with the public event.
            add { AddPreviewHandler(AddAttendanceKey, value); }
            remove { RemovePreviewHandler(AddAttendanceKey, value); }
        }

        /// <summary>
        /// Событие: нажали кнопку закрыть все открытые явки.
        /// </summary>
        public static void OnCloseOpenAttendances(object sender, RoutedEventArgs e)
            => RaiseEvent(CloseOpenAttendancesKey, "CloseOpenAttendances", sender, e);
        /// <summary>
        /// Событие: нажали кнопку закрыть все открытые явки.
        /// </summary>
        public static void OnCloseOpenAttendances(object sender)
            => RaiseEvent(CloseOpenAttendancesKey, "CloseOpenAttendances", sender, RoutedEventArgsEmpty);
        /// <summary>
        /// Событие: нажали кнопку закрыть все открытые явки.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CloseOpenAttendances
        {
            // A bulk action with no model in the args. Handlers decide for themselves which
            // attendances are open.
            add { AddHandler(CloseOpenAttendancesKey, value); }
            remove { RemoveHandler(CloseOpenAttendancesKey, value); }
        }
        /// <summary>
        /// Событие: нажали кнопку закрыть все открытые явки.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCloseOpenAttendances
        {
            // Internal preview under CloseOpenAttendancesKey.
            add { AddPreviewHandler(CloseOpenAttendancesKey, value); }
            remove { RemovePreviewHandler(CloseOpenAttendancesKey, value); }
        }

        /// <summary>
        /// Событие: нажали на явку сотрудника.
        /// </summary>
        public static void OnEmployeeAttendanceClick(object sender, IAttendanceModel e)
            => RaiseEvent(EmployeeAttendanceClickKey, "EmployeeAttendanceClick", sender, new ModelEventArgs<IAttendanceModel>(e));
        /// <summary>
        /// Событие: нажали на явку сотрудника.
        /// </summary>
        public static void OnEmployeeAttendanceClick(object sender, RoutedEventArgs e)
            => RaiseRoutedEvent<IAttendanceModel>(EmployeeAttendanceClickKey, "EmployeeAttendanceClick", sender, e);
        /// <summary>
        /// Событие: нажали на явку сотрудника.
        /// </summary>
        public static void OnEmployeeAttendanceClick(object sender)
            => RaiseEvent(EmployeeAttendanceClickKey, "EmployeeAttendanceClick", sender, RoutedEventArgsEmpty);
        /// <summary>
        /// Событие: нажали на явку сотрудника.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IAttendanceModel>> EmployeeAttendanceClick
        {
            // Carries an IAttendanceModel, a single attendance, not an employee. The popup
            // selection is a separate event on EmployeeAttendanceFromPopupClickKey.
            add { AddHandler(EmployeeAttendanceClickKey, value); }
            remove { RemoveHandler(EmployeeAttendanceClickKey, value); }
        }
        /// <summary>
        /// Событие: нажали на явку сотрудника.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IAttendanceModel>> PreviewEmployeeAttendanceClick
        {
            // Shares EmployeeAttendanceClickKey with the public event.
            add { AddPreviewHandler(EmployeeAttendanceClickKey, value); }
            remove { RemovePreviewHandler(EmployeeAttendanceClickKey, value); }
        }

        /// <summary>
        /// Событие: выбрали явку сотрудника во всплывающем окне.
        /// </summary>
        public static void OnEmployeeAttendanceFromPopupClick(object sender, IAttendanceModel e)
            => RaiseEvent(EmployeeAttendanceFromPopupClickKey, "EmployeeAttendanceFromPopupClick", sender, new ModelEventArgs<IAttendanceModel>(e));
        /// <summary>
        /// Событие: выбрали явку сотрудника во всплывающем окне.
        /// </summary>
        public static void OnEmployeeAttendanceFromPopupClick(object sender, RoutedEventArgs e)
            => RaiseRoutedEvent<IAttendanceModel>(EmployeeAttendanceFromPopupClickKey, "EmployeeAttendanceFromPopupClick", sender, e);
        /// <summary>
        /// Событие: выбрали явку сотрудника во всплывающем окне.
        /// </summary>
        public static void OnEmployeeAttendanceFromPopupClick(object sender)
            => RaiseEvent(EmployeeAttendanceFromPopupClickKey, "EmployeeAttendanceFromPopupClick", sender, RoutedEventArgsEmpty);
        /// <summary>
        /// Событие: выбрали явку сотрудника во всплывающем окне.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IAttendanceModel>> EmployeeAttendanceFromPopupClick
        {
            // Selection made in the popup, raised under its own key. Handlers of
            // EmployeeAttendanceClick are not called for it.
            add { AddHandler(EmployeeAttendanceFromPopupClickKey, value); }
            // Must use the same key as the add accessor above.
            remove { RemoveHandler(EmployeeAttendanceFromPopupClickKey, value); }
        }
    }
}
