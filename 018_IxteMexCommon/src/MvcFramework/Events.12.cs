namespace IxteMex.Common.MVCFramework
{
    using System;
    using System.Windows;

    using IxteMex.Common.MVCFramework.Common;
    using IxteMex.Common.MVCFramework.ModelInterfaces;
    using IxteMex.Common.MVCFramework.ModelInterfaces.TimeManagement;

    /// <summary>
    /// Реализует механизм регистрации и диспатчеризации событий
    /// </summary>
    public static partial class Events
    {
        #region ReportsInitParameters event

        /// <summary>
        /// Произошло событие "ReportsInitParameters". Preview
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewReportsInitParameters
        {
            // Preview subscription is internal, so only code inside this assembly can attach to
            // the preview stage of an event.
            add
            {
                // The preview list shares ReportsInitParametersKey with any main handlers, so both
                // sit under one key and are told apart only by which Add call registered them.
                AddPreviewHandler(ReportsInitParametersKey, value);
            }
            remove
            {
                RemovePreviewHandler(ReportsInitParametersKey, value);
            }
        }

        #endregion

        #region ReportsRefresh event

        /// <summary>
        /// Произошло событие "ReportsRefresh". Обработка.
        /// </summary>
        /// <param name="sender">Отправитель события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnReportsRefresh(object sender, RoutedEventArgs e)
        {
            // The caller's RoutedEventArgs is passed through unchanged, so any state a handler
            // sets on it is visible to the caller after this returns.
            RaiseEvent<RoutedEventArgs>(ReportsRefreshKey, "ReportsRefresh", sender, e);
        }

        /// <summary>
        /// Произошло событие "OnReportsRefresh". Обработка.
        /// </summary>
        /// <param name="sender">Отправитель</param>
        public static void OnReportsRefresh(object sender)
        {
            // RoutedEventArgsEmpty is one shared instance, so a handler must not rely on writing
            // to it for this raise only.
            RaiseEvent<RoutedEventArgs>(ReportsRefreshKey, "ReportsRefresh", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Произошло событие "ReportsRefresh".
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ReportsRefresh
        {
            add
            {
                // Main handlers and preview handlers for ReportsRefresh are stored under the same
                // ReportsRefreshKey; changing the key in one accessor and not the other splits
                // them.
                AddHandler(ReportsRefreshKey, value);
            }
            remove
            {
                // Removal must use the same key as AddHandler above, otherwise the handler stays
                // subscribed.
                RemoveHandler(ReportsRefreshKey, value);
            }
        }

        /// <summary>
        /// Произошло событие "ReportsRefresh". Preview
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewReportsRefresh
        {
            add
            {
                // Preview registration goes to a separate list on the same key as the public
                // ReportsRefresh event.
                AddPreviewHandler(ReportsRefreshKey, value);
            }
            remove
            {
                // Must mirror AddPreviewHandler above with the same key so the preview handler can
                // be detached.
                RemovePreviewHandler(ReportsRefreshKey, value);
            }
        }

        #endregion

        #region ReportsPrint event

        /// <summary>
        /// Произошло событие "ReportsPrint". Обработка.
        /// </summary>
        /// <param name="sender">Отправитель события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnReportsPrint(object sender, RoutedEventArgs e)
        {
            // Passes the caller's args straight through on ReportsPrintKey with the name
            // "ReportsPrint".
            RaiseEvent<RoutedEventArgs>(ReportsPrintKey, "ReportsPrint", sender, e);
        }

        /// <summary>
        /// Произошло событие "OnReportsPrint". Обработка.
        /// </summary>
        /// <param name="sender">Отправитель</param>
        public static void OnReportsPrint(object sender)
        {
            // With no args given, the shared RoutedEventArgsEmpty is raised, so handlers cannot
            // tell this call from one with default args by content.
            RaiseEvent<RoutedEventArgs>(ReportsPrintKey, "ReportsPrint", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Произошло событие "ReportsPrint".
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ReportsPrint
        {
            add
            {
                // Main ReportsPrint handlers share ReportsPrintKey with the preview list below.
                AddHandler(ReportsPrintKey, value);
            }
            remove
            {
                // Removal uses the same key as the add accessor.
                RemoveHandler(ReportsPrintKey, value);
            }
        }

        /// <summary>
        /// Произошло событие "ReportsPrint". Preview
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewReportsPrint
        {
            add
            {
                // Internal preview stage for ReportsPrint, stored on the same key as the public
                // event.
                AddPreviewHandler(ReportsPrintKey, value);
            }
            remove
            {
                // Mirrors the preview add with the same key.
                RemovePreviewHandler(ReportsPrintKey, value);
            }
        }

        #endregion

        #region ReportsItemClick event

        /// <summary>
        /// Произошло событие "OnReportsItemClick". Обработка.
        /// </summary>
        /// <param name="sender">Отправитель события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnReportsItemClick(object sender, IReportsItemReportModel e)
        {
            // The model is wrapped in a new ModelEventArgs, so handlers of ReportsItemClick
            // receive the report item through the args rather than through the sender.
            RaiseEvent<IReportsItemReportModel>(ReportsItemClickKey, "ReportsItemClick", sender, new ModelEventArgs<IReportsItemReportModel>(e));
        }

        /// <summary>
        /// Произошло событие "OnReportsItemClick". Обработка.
        /// </summary>
        /// <param name="sender">Отправитель события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnReportsItemClick(object sender, RoutedEventArgs e)
        {
            // Unlike the sender-only overload, this one goes through RaiseRoutedEvent with the
            // model type, so an incoming RoutedEventArgs is dispatched on the same key as the
            // model-typed handlers.
            RaiseRoutedEvent<IReportsItemReportModel>(ReportsItemClickKey, "ReportsItemClick", sender, e);
        }

        /// <summary>
        /// Произошло событие "OnReportsItemClick". Обработка.
        /// </summary>
        /// <param name="sender">Отправитель</param>
        public static void OnReportsItemClick(object sender)
        {
            // The shared RoutedEventArgsEmpty instance is raised here even though ReportsItemClick
            // handlers are typed for ModelEventArgs, so no report item reaches them from this
            // overload.
            RaiseEvent<RoutedEventArgs>(ReportsItemClickKey, "ReportsItemClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Произошло событие "ReportsItemClick".
        /// </summary>
        public static event EventHandler<ModelEventArgs<IReportsItemReportModel>> ReportsItemClick
        {
            add
            {
                // The handler type here is ModelEventArgs of the report item, matching the args
                // built by the model overload above.
                AddHandler(ReportsItemClickKey, value);
            }
            remove
            {
                // Removal uses the same key as the add accessor.
                RemoveHandler(ReportsItemClickKey, value);
            }
        }

        /// <summary>
        /// Произошло событие "ReportsItemClick". Preview
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IReportsItemReportModel>> PreviewReportsItemClick
        {
            add
            {
                // Preview handlers for ReportsItemClick take the same ModelEventArgs type as the
                // main handlers and share the key.
                AddPreviewHandler(ReportsItemClickKey, value);
            }
            remove
            {
                // Mirrors the preview add with the same key.
                RemovePreviewHandler(ReportsItemClickKey, value);
            }
        }

        #endregion

        #region WriteoffTypeChanged event

        /// <summary>
        /// Произошло событие "OnWriteoffTypeChanged". Обработка.
        /// </summary>
        /// <param name="sender">Отправитель события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnWriteoffTypeChanged(object sender, WriteoffTypeInfo e)
        {
            // The WriteoffTypeInfo is wrapped in a new ModelEventArgs so handlers typed for that
            // args class receive it.
            RaiseEvent<WriteoffTypeInfo>(WriteoffTypeChangedKey, "WriteoffTypeChanged", sender, new ModelEventArgs<WriteoffTypeInfo>(e));
        }

        /// <summary>
        /// Произошло событие "OnWriteoffTypeChanged". Обработка.
        /// </summary>
        /// <param name="sender">Отправитель события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnWriteoffTypeChanged(object sender, RoutedEventArgs e)
        {
            // Routed args are dispatched through RaiseRoutedEvent with the WriteoffTypeInfo model
            // type, the same key the model overload uses.
            RaiseRoutedEvent<WriteoffTypeInfo>(WriteoffTypeChangedKey, "WriteoffTypeChanged", sender, e);
        }

        /// <summary>
        /// Произошло событие "OnWriteoffTypeChanged". Обработка.
        /// </summary>
        /// <param name="sender">Отправитель</param>
        public static void OnWriteoffTypeChanged(object sender)
        {
            // Raises RoutedEventArgsEmpty on a key whose public handlers are typed for
            // ModelEventArgs of WriteoffTypeInfo, so no write-off info is carried.
            RaiseEvent<RoutedEventArgs>(WriteoffTypeChangedKey, "WriteoffTypeChanged", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Произошло событие "WriteoffTypeChanged".
        /// </summary>
        public static event EventHandler<ModelEventArgs<WriteoffTypeInfo>> WriteoffTypeChanged
        {
            add
            {
                // Main WriteoffTypeChanged handlers share WriteoffTypeChangedKey with the preview
                // list.
                AddHandler(WriteoffTypeChangedKey, value);
            }
            remove
            {
                // Removal uses the same key as the add accessor.
                RemoveHandler(WriteoffTypeChangedKey, value);
            }
        }

        /// <summary>
        /// Произошло событие "WriteoffTypeChanged". Preview
        /// </summary>
        internal static event EventHandler<ModelEventArgs<WriteoffTypeInfo>> PreviewWriteoffTypeChanged
        {
            add
            {
                // Internal preview stage for WriteoffTypeChanged on the same key.
                AddPreviewHandler(WriteoffTypeChangedKey, value);
            }
            remove
            {
                // Mirrors the preview add with the same key.
                RemovePreviewHandler(WriteoffTypeChangedKey, value);
            }
        }

        #endregion

        #region WriteoffTypeSelected event

        /// <summary>
        /// Произошло событие "OnWriteoffTypeSelected". Обработка.
        /// </summary>
        /// <param name="sender">Отправитель события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnWriteoffTypeSelected(object sender, RoutedEventArgs e)
        {
            // WriteoffTypeSelected carries no model; only plain RoutedEventArgs are raised for it.
            RaiseEvent<RoutedEventArgs>(WriteoffTypeSelectedKey, "WriteoffTypeSelected", sender, e);
        }

        /// <summary>
        /// Произошло событие "OnWriteoffTypeSelected". Обработка.
        /// </summary>
        /// <param name="sender">Отправитель</param>
        public static void OnWriteoffTypeSelected(object sender)
        {
            // Sender-only form raises the shared RoutedEventArgsEmpty.
            RaiseEvent<RoutedEventArgs>(WriteoffTypeSelectedKey, "WriteoffTypeSelected", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Произошло событие "WriteoffTypeSelected".
        /// </summary>
        public static event EventHandler<RoutedEventArgs> WriteoffTypeSelected
        {
            add
            {
                // Main and preview handlers share WriteoffTypeSelectedKey.
                AddHandler(WriteoffTypeSelectedKey, value);
            }
            remove
            {
                // Removal uses the same key as the add accessor.
                RemoveHandler(WriteoffTypeSelectedKey, value);
            }
        }

        /// <summary>
        /// Произошло событие "WriteoffTypeSelected". Preview
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewWriteoffTypeSelected
        {
            add
            {
                // Internal preview stage for WriteoffTypeSelected on the same key.
                AddPreviewHandler(WriteoffTypeSelectedKey, value);
            }
            remove
            {
                // Mirrors the preview add with the same key.
                RemovePreviewHandler(WriteoffTypeSelectedKey, value);
            }
        }

        #endregion

        #region MainCashAvailable event

        /// <summary>
        /// Произошло событие "OnMainCashAvailable". Обработка.
        /// </summary>
        /// <param name="sender">Отправитель события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnMainCashAvailable(object sender, RoutedEventArgs e)
        {
            // MainCashAvailable carries no payload beyond the RoutedEventArgs given.
            RaiseEvent<RoutedEventArgs>(MainCashAvailableKey, "MainCashAvailable", sender, e);
        }

        /// <summary>
        /// Произошло событие "OnMainCashAvailable". Обработка.
        /// </summary>
        /// <param name="sender">Отправитель</param>
        public static void OnMainCashAvailable(object sender)
        {
            // Sender-only form raises the shared RoutedEventArgsEmpty.
            RaiseEvent<RoutedEventArgs>(MainCashAvailableKey, "MainCashAvailable", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Произошло событие "MainCashAvailable".
        /// </summary>
        public static event EventHandler<RoutedEventArgs> MainCashAvailable
        {
            add
            {
                // Main and preview handlers share MainCashAvailableKey.
                AddHandler(MainCashAvailableKey, value);
            }
            remove
            {
                // Removal uses the same key as the add accessor.
                RemoveHandler(MainCashAvailableKey, value);
            }
        }

        /// <summary>
        /// Произошло событие "MainCashAvailable". Preview
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewMainCashAvailable
        {
            add
            {
                // Internal preview stage for MainCashAvailable on the same key.
                AddPreviewHandler(MainCashAvailableKey, value);
            }
            remove
            {
                // Mirrors the preview add with the same key.
                RemovePreviewHandler(MainCashAvailableKey, value);
            }
        }

        #endregion

        #region ShutdownFromAdditionalOperations event

        /// <summary>
        /// Произошло событие "OnShutdownFromAdditionalOperations". Обработка.
        /// </summary>
        /// <param name="sender">Отправитель события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnShutdownFromAdditionalOperations(object sender, RoutedEventArgs e)
        {
            // Each shutdown source has its own key, so a handler attached here does not hear the
            // popup or login-view shutdown events.
            RaiseEvent<RoutedEventArgs>(ShutdownFromAdditionalOperationsKey, "ShutdownFromAdditionalOperations", sender, e);
        }

        /// <summary>
        /// Произошло событие "OnShutdownFromAdditionalOperations". Обработка.
        /// </summary>
        /// <param name="sender">Отправитель</param>
        public static void OnShutdownFromAdditionalOperations(object sender)
        {
            // Sender-only form raises the shared RoutedEventArgsEmpty.
            RaiseEvent<RoutedEventArgs>(ShutdownFromAdditionalOperationsKey, "ShutdownFromAdditionalOperations", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Произошло событие "ShutdownFromAdditionalOperations".
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShutdownFromAdditionalOperations
        {
            add
            {
                // Main and preview handlers share ShutdownFromAdditionalOperationsKey.
                AddHandler(ShutdownFromAdditionalOperationsKey, value);
            }
            remove
            {
                // Removal uses the same key as the add accessor.
                RemoveHandler(ShutdownFromAdditionalOperationsKey, value);
            }
        }

        /// <summary>
        /// Произошло событие "ShutdownFromAdditionalOperations". Preview
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewShutdownFromAdditionalOperations
        {
            add
            {
                // Internal preview stage for this shutdown source on the same key.
                AddPreviewHandler(ShutdownFromAdditionalOperationsKey, value);
            }
            remove
            {
                // Mirrors the preview add with the same key.
                RemovePreviewHandler(ShutdownFromAdditionalOperationsKey, value);
            }
        }

        #endregion

        #region ShutdownFromMainCashUnavailablePopup event

        /// <summary>
        /// Произошло событие "OnShutdownFromMainCashUnavailablePopup". Обработка.
        /// </summary>
        /// <param name="sender">Отправитель события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnShutdownFromMainCashUnavailablePopup(object sender, RoutedEventArgs e)
        {
            // Separate key from the other shutdown events; subscribers wanting every shutdown
            // request must attach to each one.
            RaiseEvent<RoutedEventArgs>(ShutdownFromMainCashUnavailablePopupKey, "ShutdownFromMainCashUnavailablePopup", sender, e);
        }

        /// <summary>
        /// Произошло событие "OnShutdownFromMainCashUnavailablePopup". Обработка.
        /// </summary>
        /// <param name="sender">Отправитель</param>
        public static void OnShutdownFromMainCashUnavailablePopup(object sender)
        {
            // Sender-only form raises the shared RoutedEventArgsEmpty.
            RaiseEvent<RoutedEventArgs>(ShutdownFromMainCashUnavailablePopupKey, "ShutdownFromMainCashUnavailablePopup", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Произошло событие "ShutdownFromMainCashUnavailablePopup".
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShutdownFromMainCashUnavailablePopup
        {
            add
            {
                // Main and preview handlers share ShutdownFromMainCashUnavailablePopupKey.
                AddHandler(ShutdownFromMainCashUnavailablePopupKey, value);
            }
            remove
            {
                // Removal uses the same key as the add accessor.
                RemoveHandler(ShutdownFromMainCashUnavailablePopupKey, value);
            }
        }

        /// <summary>
        /// Произошло событие "ShutdownFromMainCashUnavailablePopup". Preview
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewShutdownFromMainCashUnavailablePopup
        {
            add
            {
                // Internal preview stage for this shutdown source on the same key.
                AddPreviewHandler(ShutdownFromMainCashUnavailablePopupKey, value);
            }
            remove
            {
                // Mirrors the preview add with the same key.
                RemovePreviewHandler(ShutdownFromMainCashUnavailablePopupKey, value);
            }
        }

        #endregion

        #region ShutdownFromLoginView event

        /// <summary>
        /// Произошло событие "OnShutdownFromLoginView". Обработка.
        /// </summary>
        /// <param name="sender">Отправитель события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnShutdownFromLoginView(object sender, RoutedEventArgs e)
        {
            // Separate key from the other shutdown events.
            RaiseEvent<RoutedEventArgs>(ShutdownFromLoginViewKey, "ShutdownFromLoginView", sender, e);
        }

        /// <summary>
        /// Произошло событие "OnShutdownFromLoginView". Обработка.
        /// </summary>
        /// <param name="sender">Отправитель</param>
        public static void OnShutdownFromLoginView(object sender)
        {
            // Sender-only form raises the shared RoutedEventArgsEmpty.
            RaiseEvent<RoutedEventArgs>(ShutdownFromLoginViewKey, "ShutdownFromLoginView", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Произошло событие "ShutdownFromLoginView".
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShutdownFromLoginView
        {
            add
            {
                // Main and preview handlers share ShutdownFromLoginViewKey.
                AddHandler(ShutdownFromLoginViewKey, value);
            }
            remove
            {
                // Removal uses the same key as the add accessor.
                RemoveHandler(ShutdownFromLoginViewKey, value);
            }
        }

        /// <summary>
        /// Произошло событие "ShutdownFromLoginView". Preview
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewShutdownFromLoginView
        {
            add
            {
                // Internal preview stage for this shutdown source on the same key.
                AddPreviewHandler(ShutdownFromLoginViewKey, value);
            }
            remove
            {
                // Mirrors the preview add with the same key.
                RemovePreviewHandler(ShutdownFromLoginViewKey, value);
            }
        }

        #endregion


        #region ImageLogoClick event

        /// <summary>
        /// Произошло событие "OnImageLogoClick". Обработка.
        /// </summary>
        /// <param name="sender">Отправитель события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnImageLogoClick(object sender, RoutedEventArgs e)
        {
            // ImageLogoClick carries no payload beyond the RoutedEventArgs given.
            RaiseEvent<RoutedEventArgs>(ImageLogoClickKey, "ImageLogoClick", sender, e);
        }

        /// <summary>
        /// Произошло событие "OnImageLogoClick". Обработка.
        /// </summary>
        /// <param name="sender">Отправитель</param>
        public static void OnImageLogoClick(object sender)
        {
            // Sender-only form raises the shared RoutedEventArgsEmpty.
            RaiseEvent<RoutedEventArgs>(ImageLogoClickKey, "ImageLogoClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Произошло событие "ImageLogoClick".
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ImageLogoClick
        {
            add
            {
                // Main and preview handlers share ImageLogoClickKey.
                AddHandler(ImageLogoClickKey, value);
            }
            remove
            {
                // Removal uses the same key as the add accessor.
                RemoveHandler(ImageLogoClickKey, value);
            }
        }

        /// <summary>
        /// Произошло событие "ImageLogoClick". Preview
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewImageLogoClick
        {
            add
            {
                // Internal preview stage for ImageLogoClick on the same key.
                AddPreviewHandler(ImageLogoClickKey, value);
            }
            remove
            {
                // Mirrors the preview add with the same key.
                RemovePreviewHandler(ImageLogoClickKey, value);
            }
        }

        #endregion

        #region ShowCouriersScreen event

        /// <summary>
        /// Произошло событие "OnShowCouriersScreen". Обработка.
        /// </summary>
        /// <param name="sender">Отправитель события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnShowCouriersScreen(object sender, RoutedEventArgs e)
        {
            // ShowCouriersScreen carries no payload beyond the RoutedEventArgs given.
            RaiseEvent<RoutedEventArgs>(ShowCouriersScreenKey, "ShowCouriersScreen", sender, e);
        }

        /// <summary>
        /// Произошло событие "OnShowCouriersScreen". Обработка.
        /// </summary>
        /// <param name="sender">Отправитель</param>
        public static void OnShowCouriersScreen(object sender)
        {
            // Sender-only form raises the shared RoutedEventArgsEmpty.
            RaiseEvent<RoutedEventArgs>(ShowCouriersScreenKey, "ShowCouriersScreen", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Произошло событие "ShowCouriersScreen".
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowCouriersScreen
        {
            add
            {
                // Main and preview handlers share ShowCouriersScreenKey.
                AddHandler(ShowCouriersScreenKey, value);
            }
            remove
            {
                // Removal uses the same key as the add accessor.
                RemoveHandler(ShowCouriersScreenKey, value);
            }
        }

        /// <summary>
        /// Произошло событие "ShowCouriersScreen". Preview
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewShowCouriersScreen
        {
            add
            {
                // Internal preview stage for ShowCouriersScreen on the same key.
                AddPreviewHandler(ShowCouriersScreenKey, value);
            }
            remove
            {
                // Mirrors the preview add with the same key.
                RemovePreviewHandler(ShowCouriersScreenKey, value);
            }
        }

        #endregion

        #region ShowAllEmployeePositions event

        /// <summary>
        /// Произошло событие "OnShowAllEmployeePositions". Обработка.
        /// </summary>
        /// <param name="sender">Отправитель события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnShowAllEmployeePositions(object sender, RoutedEventArgs e)
        {
            // ShowAllEmployeePositions carries no payload beyond the RoutedEventArgs given.
            RaiseEvent<RoutedEventArgs>(ShowAllEmployeePositionsKey, "ShowAllEmployeePositions", sender, e);
        }

        /// <summary>
        /// Произошло событие "OnShowAllEmployeePositions". Обработка.
        /// </summary>
        /// <param name="sender">Отправитель</param>
        public static void OnShowAllEmployeePositions(object sender)
        {
            // Sender-only form raises the shared RoutedEventArgsEmpty.
            RaiseEvent<RoutedEventArgs>(ShowAllEmployeePositionsKey, "ShowAllEmployeePositions", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Произошло событие "ShowAllEmployeePositions".
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowAllEmployeePositions
        {
            add
            {
                // Main and preview handlers share ShowAllEmployeePositionsKey.
                AddHandler(ShowAllEmployeePositionsKey, value);
            }
            remove
            {
                // Removal uses the same key as the add accessor.
                RemoveHandler(ShowAllEmployeePositionsKey, value);
            }
        }

        /// <summary>
        /// Произошло событие "ShowAllEmployeePositions". Preview
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewShowAllEmployeePositions
        {
            add
            {
                // Internal preview stage for ShowAllEmployeePositions on the same key.
                AddPreviewHandler(ShowAllEmployeePositionsKey, value);
            }
            remove
            {
                // Mirrors the preview add with the same key.
                RemovePreviewHandler(ShowAllEmployeePositionsKey, value);
            }
        }

        #endregion

        #region EmployeePositionClick event

        /// <summary>
        /// Произошло событие "OnEmployeePositionClick". Обработка.
        /// </summary>
        /// <param name="sender">Отправитель события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnEmployeePositionClick(object sender, IEmployeePositionModel e)
        {
            // The position model is wrapped in a new ModelEventArgs so EmployeePositionClick
            // handlers receive it through the args.
            RaiseEvent<IEmployeePositionModel>(EmployeePositionClickKey, "EmployeePositionClick", sender, new ModelEventArgs<IEmployeePositionModel>(e));
        }

        /// <summary>
        /// Произошло событие "OnEmployeePositionClick". Обработка.
        /// </summary>
        /// <param name="sender">Отправитель события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnEmployeePositionClick(object sender, RoutedEventArgs e)
        {
            // Routed args go through RaiseRoutedEvent typed for the position model, on the same
            // key as the model overload.
            RaiseRoutedEvent<IEmployeePositionModel>(EmployeePositionClickKey, "EmployeePositionClick", sender, e);
        }

        /// <summary>
        /// Произошло событие "OnEmployeePositionClick". Обработка.
        /// </summary>
        /// <param name="sender">Отправитель</param>
        public static void OnEmployeePositionClick(object sender)
        {
            // Raises RoutedEventArgsEmpty on a key whose public handlers expect ModelEventArgs of
            // the position model, so no position is carried.
            RaiseEvent<RoutedEventArgs>(EmployeePositionClickKey, "EmployeePositionClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Произошло событие "EmployeePositionClick".
        /// </summary>
        public static event EventHandler<ModelEventArgs<IEmployeePositionModel>> EmployeePositionClick
        {
            add
            {
                // Main and preview handlers share EmployeePositionClickKey.
                AddHandler(EmployeePositionClickKey, value);
            }
            remove
            {
                // Removal uses the same key as the add accessor.
                RemoveHandler(EmployeePositionClickKey, value);
            }
        }

        /// <summary>
        /// Произошло событие "EmployeePositionClick". Preview
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IEmployeePositionModel>> PreviewEmployeePositionClick
        {
            add
            {
                // Internal preview stage with the same ModelEventArgs type and key as the main
                // event.
                AddPreviewHandler(EmployeePositionClickKey, value);
            }
            remove
            {
                // Mirrors the preview add with the same key.
                RemovePreviewHandler(EmployeePositionClickKey, value);
            }
        }

        #endregion

        #region ChangeAccountingDateForAttendances event

        /// <summary>
        /// Произошло событие "OnChangeAccountingDateForAttendances". Обработка.
        /// </summary>
        /// <param name="sender">Отправитель события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnChangeAccountingDateForAttendances(object sender, IEmployeesAttendancesModel e)
        {
            // The attendances model is wrapped in a new ModelEventArgs for handlers of this event.
            RaiseEvent<IEmployeesAttendancesModel>(ChangeAccountingDateForAttendancesKey, "ChangeAccountingDateForAttendances", sender, new ModelEventArgs<IEmployeesAttendancesModel>(e));
        }

        /// <summary>
        /// Произошло событие "OnChangeAccountingDateForAttendances". Обработка.
        /// </summary>
        /// <param name="sender">Отправитель события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnChangeAccountingDateForAttendances(object sender, RoutedEventArgs e)
        {
            // Routed args go through RaiseRoutedEvent typed for the attendances model, on the same
            // key.
            RaiseRoutedEvent<IEmployeesAttendancesModel>(ChangeAccountingDateForAttendancesKey, "ChangeAccountingDateForAttendances", sender, e);
        }

        /// <summary>
        /// Произошло событие "OnChangeAccountingDateForAttendances". Обработка.
        /// </summary>
        /// <param name="sender">Отправитель</param>
        public static void OnChangeAccountingDateForAttendances(object sender)
        {
            // Raises RoutedEventArgsEmpty, so handlers typed for the attendances model receive
            // none from this overload.
            RaiseEvent<RoutedEventArgs>(ChangeAccountingDateForAttendancesKey, "ChangeAccountingDateForAttendances", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Произошло событие "ChangeAccountingDateForAttendances".
        /// </summary>
        public static event EventHandler<ModelEventArgs<IEmployeesAttendancesModel>> ChangeAccountingDateForAttendances
        {
            add
            {
                // Main and preview handlers share ChangeAccountingDateForAttendancesKey.
                AddHandler(ChangeAccountingDateForAttendancesKey, value);
            }
            remove
            {
                // Removal uses the same key as the add accessor.
                RemoveHandler(ChangeAccountingDateForAttendancesKey, value);
            }
        }

        /// <summary>
        /// Произошло событие "ChangeAccountingDateForAttendances". Preview
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IEmployeesAttendancesModel>> PreviewChangeAccountingDateForAttendances
        {
            add
            {
                // Internal preview stage on the same key and args type.
                AddPreviewHandler(ChangeAccountingDateForAttendancesKey, value);
            }
            remove
            {
                // Mirrors the preview add with the same key.
                RemovePreviewHandler(ChangeAccountingDateForAttendancesKey, value);
            }
        }

        #endregion

        #region ShowAttendancesForPreviousDay event

        /// <summary>
        /// Произошло событие "OnShowAttendancesForPreviousDay". Обработка.
        /// </summary>
        /// <param name="sender">Отправитель события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnShowAttendancesForPreviousDay(object sender, RoutedEventArgs e)
        {
            // Previous-day and next-day navigation use separate keys, so each needs its own
            // subscription.
            RaiseEvent<RoutedEventArgs>(ShowAttendancesForPreviousDayKey, "ShowAttendancesForPreviousDay", sender, e);
        }

        /// <summary>
        /// Произошло событие "OnShowAttendancesForPreviousDay". Обработка.
        /// </summary>
        /// <param name="sender">Отправитель</param>
        public static void OnShowAttendancesForPreviousDay(object sender)
        {
            // Sender-only form raises the shared RoutedEventArgsEmpty.
            RaiseEvent<RoutedEventArgs>(ShowAttendancesForPreviousDayKey, "ShowAttendancesForPreviousDay", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Произошло событие "ShowAttendancesForPreviousDay".
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowAttendancesForPreviousDay
        {
            add
            {
                // Main and preview handlers share ShowAttendancesForPreviousDayKey.
                AddHandler(ShowAttendancesForPreviousDayKey, value);
            }
            remove
            {
                // Removal uses the same key as the add accessor.
                RemoveHandler(ShowAttendancesForPreviousDayKey, value);
            }
        }

        /// <summary>
        /// Произошло событие "ShowAttendancesForPreviousDay". Preview
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewShowAttendancesForPreviousDay
        {
            add
            {
                // Internal preview stage on the same key.
                AddPreviewHandler(ShowAttendancesForPreviousDayKey, value);
            }
            remove
            {
                // Mirrors the preview add with the same key.
                RemovePreviewHandler(ShowAttendancesForPreviousDayKey, value);
            }
        }

        #endregion

        #region ShowAttendancesForNextDay event

        /// <summary>
        /// Произошло событие "OnShowAttendancesForNextDay". Обработка.
        /// </summary>
        /// <param name="sender">Отправитель события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnShowAttendancesForNextDay(object sender, RoutedEventArgs e)
        {
            // Separate key from the previous-day event.
            RaiseEvent<RoutedEventArgs>(ShowAttendancesForNextDayKey, "ShowAttendancesForNextDay", sender, e);
        }

        /// <summary>
        /// Произошло событие "OnShowAttendancesForNextDay". Обработка.
        /// </summary>
        /// <param name="sender">Отправитель</param>
        public static void OnShowAttendancesForNextDay(object sender)
        {
            // Sender-only form raises the shared RoutedEventArgsEmpty.
            RaiseEvent<RoutedEventArgs>(ShowAttendancesForNextDayKey, "ShowAttendancesForNextDay", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Произошло событие "ShowAttendancesForNextDay".
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowAttendancesForNextDay
        {
            add
            {
                // Main and preview handlers share ShowAttendancesForNextDayKey.
                AddHandler(ShowAttendancesForNextDayKey, value);
            }
            remove
            {
                // Removal uses the same key as the add accessor.
                RemoveHandler(ShowAttendancesForNextDayKey, value);
            }
        }

        /// <summary>
        /// Произошло событие "ShowAttendancesForNextDay". Preview
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewShowAttendancesForNextDay
        {
            add
            {
                // Internal preview stage on the same key.
                AddPreviewHandler(ShowAttendancesForNextDayKey, value);
            }
            remove
            {
                // Mirrors the preview add with the same key.
                RemovePreviewHandler(ShowAttendancesForNextDayKey, value);
            }
        }

        #endregion

        #region UpdateAttendancesFromServer event

        /// <summary>
        /// Произошло событие "OnUpdateAttendancesFromServer". Обработка.
        /// </summary>
        /// <param name="sender">Отправитель события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnUpdateAttendancesFromServer(object sender, RoutedEventArgs e)
        {
            // UpdateAttendancesFromServer carries no payload beyond the RoutedEventArgs given.
            RaiseEvent<RoutedEventArgs>(UpdateAttendancesFromServerKey, "UpdateAttendancesFromServer", sender, e);
        }

        /// <summary>
        /// Произошло событие "OnUpdateAttendancesFromServer". Обработка.
        /// </summary>
        /// <param name="sender">Отправитель</param>
        public static void OnUpdateAttendancesFromServer(object sender)
        {
            // Sender-only form raises the shared RoutedEventArgsEmpty.
            RaiseEvent<RoutedEventArgs>(UpdateAttendancesFromServerKey, "UpdateAttendancesFromServer", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Произошло событие "UpdateAttendancesFromServer".
        /// </summary>
        public static event EventHandler<RoutedEventArgs> UpdateAttendancesFromServer
        {
            add
            {
                // Main and preview handlers share UpdateAttendancesFromServerKey.
                AddHandler(UpdateAttendancesFromServerKey, value);
            }
            remove
            {
                // Removal uses the same key as the add accessor.
                RemoveHandler(UpdateAttendancesFromServerKey, value);
            }
        }

        /// <summary>
        /// Произошло событие "UpdateAttendancesFromServer". Preview
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewUpdateAttendancesFromServer
        {
            add
            {
                // Internal preview stage on the same key.
                AddPreviewHandler(UpdateAttendancesFromServerKey, value);
            }
            remove
            {
                // Mirrors the preview add with the same key.
                RemovePreviewHandler(UpdateAttendancesFromServerKey, value);
            }
        }

        #endregion

        #region EmployeeAttendancesClick event

        /// <summary>
        /// Произошло событие "OnEmployeeAttendancesClick". Обработка.
        /// </summary>
        /// <param name="sender">Отправитель события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnEmployeeAttendancesClick(object sender, IEmployeeModel e)
        {
            // The employee model is wrapped in a new ModelEventArgs; the same model type is used
            // by three events here, told apart only by key.
            RaiseEvent<IEmployeeModel>(EmployeeAttendancesClickKey, "EmployeeAttendancesClick", sender, new ModelEventArgs<IEmployeeModel>(e));
        }

        /// <summary>
        /// Произошло событие "OnEmployeeAttendancesClick". Обработка.
        /// </summary>
        /// <param name="sender">Отправитель события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnEmployeeAttendancesClick(object sender, RoutedEventArgs e)
        {
            // Routed args go through RaiseRoutedEvent typed for the employee model, on the same
            // key.
            RaiseRoutedEvent<IEmployeeModel>(EmployeeAttendancesClickKey, "EmployeeAttendancesClick", sender, e);
        }

        /// <summary>
        /// Произошло событие "OnEmployeeAttendancesClick". Обработка.
        /// </summary>
        /// <param name="sender">Отправитель</param>
        public static void OnEmployeeAttendancesClick(object sender)
        {
            // Raises RoutedEventArgsEmpty, so handlers typed for the employee model receive none
            // from this overload.
            RaiseEvent<RoutedEventArgs>(EmployeeAttendancesClickKey, "EmployeeAttendancesClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Произошло событие "EmployeeAttendancesClick".
        /// </summary>
        public static event EventHandler<ModelEventArgs<IEmployeeModel>> EmployeeAttendancesClick
        {
            add
            {
                // Main and preview handlers share EmployeeAttendancesClickKey.
                AddHandler(EmployeeAttendancesClickKey, value);
            }
            remove
            {
                // Removal uses the same key as the add accessor.
                RemoveHandler(EmployeeAttendancesClickKey, value);
            }
        }

        /// <summary>
        /// Произошло событие "EmployeeAttendancesClick". Preview
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IEmployeeModel>> PreviewEmployeeAttendancesClick
        {
            add
            {
                // Internal preview stage on the same key and args type.
                AddPreviewHandler(EmployeeAttendancesClickKey, value);
            }
            remove
            {
                // Mirrors the preview add with the same key.
                RemovePreviewHandler(EmployeeAttendancesClickKey, value);
            }
        }

        #endregion

        #region ChangeAccountingDateForEmployee event

        /// <summary>
        /// Произошло событие "OnChangeAccountingDateForEmployee". Обработка.
        /// </summary>
        /// <param name="sender">Отправитель события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnChangeAccountingDateForEmployee(object sender, IEmployeeModel e)
        {
            // Same employee model type as EmployeeAttendancesClick, but a different key, so
            // handlers of one never see the other.
            RaiseEvent<IEmployeeModel>(ChangeAccountingDateForEmployeeKey, "ChangeAccountingDateForEmployee", sender, new ModelEventArgs<IEmployeeModel>(e));
        }

        /// <summary>
        /// Произошло событие "OnChangeAccountingDateForEmployee". Обработка.
        /// </summary>
        /// <param name="sender">Отправитель события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnChangeAccountingDateForEmployee(object sender, RoutedEventArgs e)
        {
            // Routed args go through RaiseRoutedEvent typed for the employee model, on this
            // event's key.
            RaiseRoutedEvent<IEmployeeModel>(ChangeAccountingDateForEmployeeKey, "ChangeAccountingDateForEmployee", sender, e);
        }

        /// <summary>
        /// Произошло событие "OnChangeAccountingDateForEmployee". Обработка.
        /// </summary>
        /// <param name="sender">Отправитель</param>
        public static void OnChangeAccountingDateForEmployee(object sender)
        {
            // Raises RoutedEventArgsEmpty, so no employee is carried from this overload.
            RaiseEvent<RoutedEventArgs>(ChangeAccountingDateForEmployeeKey, "ChangeAccountingDateForEmployee", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Произошло событие "ChangeAccountingDateForEmployee".
        /// </summary>
        public static event EventHandler<ModelEventArgs<IEmployeeModel>> ChangeAccountingDateForEmployee
        {
            add
            {
                // Main and preview handlers share ChangeAccountingDateForEmployeeKey.
                AddHandler(ChangeAccountingDateForEmployeeKey, value);
            }
            remove
            {
                // Removal uses the same key as the add accessor.
                RemoveHandler(ChangeAccountingDateForEmployeeKey, value);
            }
        }

        /// <summary>
        /// Произошло событие "ChangeAccountingDateForEmployee". Preview
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IEmployeeModel>> PreviewChangeAccountingDateForEmployee
        {
            add
            {
                // Internal preview stage on the same key and args type.
                AddPreviewHandler(ChangeAccountingDateForEmployeeKey, value);
            }
            remove
            {
                // Mirrors the preview add with the same key.
                RemovePreviewHandler(ChangeAccountingDateForEmployeeKey, value);
            }
        }

        #endregion

        #region AddAttendance event

        /// <summary>
        /// Произошло событие "OnAddAttendance". Обработка.
        /// </summary>
        /// <param name="sender">Отправитель события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnAddAttendance(object sender, IEmployeeModel e)
        {
            // The employee model is wrapped in a new ModelEventArgs on AddAttendanceKey.
            RaiseEvent<IEmployeeModel>(AddAttendanceKey, "AddAttendance", sender, new ModelEventArgs<IEmployeeModel>(e));
        }

        /// <summary>
        /// Произошло событие "OnAddAttendance". Обработка.
        /// </summary>
        /// <param name="sender">Отправитель события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnAddAttendance(object sender, RoutedEventArgs e)
        {
            // Routed args go through RaiseRoutedEvent typed for the employee model, on the same
            // key.
            RaiseRoutedEvent<IEmployeeModel>(AddAttendanceKey, "AddAttendance", sender, e);
        }

        /// <summary>
        /// Произошло событие "OnAddAttendance". Обработка.
        /// </summary>
        /// <param name="sender">Отправитель</param>
        public static void OnAddAttendance(object sender)
        {
            // Raises RoutedEventArgsEmpty, so no employee is carried from this overload.
            RaiseEvent<RoutedEventArgs>(AddAttendanceKey, "AddAttendance", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Произошло событие "AddAttendance".
        /// </summary>
        public static event EventHandler<ModelEventArgs<IEmployeeModel>> AddAttendance
        {
            add
            {
                // Main and preview handlers share AddAttendanceKey.
                AddHandler(AddAttendanceKey, value);
            }
            remove
            {
                // Removal uses the same key as the add accessor.
                RemoveHandler(AddAttendanceKey, value);
            }
        }

        /// <summary>
        /// Произошло событие "AddAttendance". Preview
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IEmployeeModel>> PreviewAddAttendance
        {
            add
            {
                // Internal preview stage on the same key and args type.
                AddPreviewHandler(AddAttendanceKey, value);
            }
            remove
            {
                // Mirrors the preview add with the same key.
                RemovePreviewHandler(AddAttendanceKey, value);
            }
        }

        #endregion

        #region CloseOpenAttendances event

        /// <summary>
        /// Произошло событие "OnCloseOpenAttendances". Обработка.
        /// </summary>
        /// <param name="sender">Отправитель события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnCloseOpenAttendances(object sender, RoutedEventArgs e)
        {
            // CloseOpenAttendances carries no payload beyond the RoutedEventArgs given.
            RaiseEvent<RoutedEventArgs>(CloseOpenAttendancesKey, "CloseOpenAttendances", sender, e);
        }

        /// <summary>
        /// Произошло событие "OnCloseOpenAttendances". Обработка.
        /// </summary>
        /// <param name="sender">Отправитель</param>
        public static void OnCloseOpenAttendances(object sender)
        {
            // Sender-only form raises the shared RoutedEventArgsEmpty.
            RaiseEvent<RoutedEventArgs>(CloseOpenAttendancesKey, "CloseOpenAttendances", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Произошло событие "CloseOpenAttendances".
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CloseOpenAttendances
        {
            add
            {
                // Main and preview handlers share CloseOpenAttendancesKey.
                AddHandler(CloseOpenAttendancesKey, value);
            }
            remove
            {
                // Removal uses the same key as the add accessor.
                RemoveHandler(CloseOpenAttendancesKey, value);
            }
        }

        /// <summary>
        /// Произошло событие "CloseOpenAttendances". Preview
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCloseOpenAttendances
        {
            add
            {
                // Internal preview stage on the same key.
                AddPreviewHandler(CloseOpenAttendancesKey, value);
            }
            remove
            {
                // Mirrors the preview add with the same key.
                RemovePreviewHandler(CloseOpenAttendancesKey, value);
            }
        }

        #endregion

        #region EmployeeAttendanceClick event

        /// <summary>
        /// Произошло событие "OnEmployeeAttendanceClick". Обработка.
        /// </summary>
        /// <param name="sender">Отправитель события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnEmployeeAttendanceClick(object sender, IAttendanceModel e)
        {
            // The single attendance model is wrapped in a new ModelEventArgs; it differs from
            // EmployeeAttendancesClick, which carries the employee model.
            RaiseEvent<IAttendanceModel>(EmployeeAttendanceClickKey, "EmployeeAttendanceClick", sender, new ModelEventArgs<IAttendanceModel>(e));
        }

        /// <summary>
        /// Произошло событие "OnEmployeeAttendanceClick". Обработка.
        /// </summary>
        /// <param name="sender">Отправитель события</param>
        /// <param name="e">Аргументы события</param>
        public static void OnEmployeeAttendanceClick(object sender, RoutedEventArgs e)
        {
            // Routed args go through RaiseRoutedEvent typed for the attendance model, on the same
            // key.
            RaiseRoutedEvent<IAttendanceModel>(EmployeeAttendanceClickKey, "EmployeeAttendanceClick", sender, e);
        }

        /// <summary>
        /// Произошло событие "OnEmployeeAttendanceClick". Обработка.
        /// </summary>
        /// <param name="sender">Отправитель</param>
        public static void OnEmployeeAttendanceClick(object sender)
        {
            // Raises RoutedEventArgsEmpty, so no attendance is carried from this overload.
            RaiseEvent<RoutedEventArgs>(EmployeeAttendanceClickKey, "EmployeeAttendanceClick", sender, RoutedEventArgsEmpty);
        }
        #endregion
    }
}
