namespace IxteMex.Common.Ui.MvcFramework
{
    using System;
    using System.Windows;

    /// <summary>
    /// Активные события.
    /// </summary>
    public static partial class Events
    {
        #region ReserveSelectDate

        /// <summary>
        /// ReserveSelectDate.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ReserveSelectDate
        {
            // Public subscribers are filed under ReserveSelectDateKey. The preview accessors below
            // use the same key, so both kinds of subscription belong to one logical event. They
            // differ only in which store method is called. If the key is changed here, it must
            // also be changed in the preview pair.
            add { Events.AddHandler(ReserveSelectDateKey, value); }
            remove { Events.RemoveHandler(ReserveSelectDateKey, value); }
        }

        /// <summary>
        /// PreviewReserveSelectDate.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewReserveSelectDate
        {
            // Internal preview handlers share ReserveSelectDateKey with the public event. They go
            // through AddPreviewHandler rather than AddHandler, so the two lists stay separate
            // while one raise can reach both. This region has no OnReserveSelectDate raiser, so
            // this event is raised elsewhere or not through this pattern.
            add { Events.AddPreviewHandler(ReserveSelectDateKey, value); }
            remove { Events.RemovePreviewHandler(ReserveSelectDateKey, value); }
        }

        #endregion

        #region ReserveSelectTime

        /// <summary>
        /// Invokes the attached <see cref="ReserveSelectTime"/> event.
        /// </summary>
        /// <param name="sender">Sender which should be used for the event.</param>
        /// <param name="e">Event data - contains custom parameters for the event.</param>
        public static void OnReserveSelectTime(object sender, RoutedEventArgs e)
        {
            // The string literal must match the event name exactly. It is passed as text, so
            // renaming the event will not update it. The key, not the name, decides which handlers
            // are found.
            RaiseEvent(ReserveSelectTimeKey, "ReserveSelectTime", sender, e);
        }

        /// <summary>
        /// Invokes the attached <see cref="ReserveSelectTime"/> event.
        /// </summary>
        /// <param name="sender">Sender which should be used for the event.</param>
        public static void OnReserveSelectTime(object sender)
        {
            // This overload passes the same RoutedEventArgsEmpty member on every raise. A handler
            // that writes to those args affects every later caller of this overload, so handlers
            // should treat them as read-only.
            RaiseEvent(ReserveSelectTimeKey, "ReserveSelectTime", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// ReserveSelectTime.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ReserveSelectTime
        {
            // Subscribing and unsubscribing go through the shared store keyed by
            // ReserveSelectTimeKey. This static event has no backing field of its own.
            add { Events.AddHandler(ReserveSelectTimeKey, value); }
            remove { Events.RemoveHandler(ReserveSelectTimeKey, value); }
        }

        /// <summary>
        /// PreviewReserveSelectTime.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewReserveSelectTime
        {
            // The preview list shares ReserveSelectTimeKey with the public event. Being internal,
            // only this assembly can hook in ahead of or alongside public subscribers.
            add { Events.AddPreviewHandler(ReserveSelectTimeKey, value); }
            remove { Events.RemovePreviewHandler(ReserveSelectTimeKey, value); }
        }

        #endregion

        #region ReserveSelectDuration

        /// <summary>
        /// Invokes the attached <see cref="ReserveSelectDuration"/> event.
        /// </summary>
        /// <param name="sender">Sender which should be used for the event.</param>
        /// <param name="e">Event data - contains custom parameters for the event.</param>
        public static void OnReserveSelectDuration(object sender, RoutedEventArgs e)
        {
            // The name literal and ReserveSelectDurationKey must stay paired. Copying a region and
            // forgetting one of them sends the raise to another event's handlers, or labels it
            // with the wrong name.
            RaiseEvent(ReserveSelectDurationKey, "ReserveSelectDuration", sender, e);
        }

        /// <summary>
        /// Invokes the attached <see cref="ReserveSelectDuration"/> event.
        /// </summary>
        /// <param name="sender">Sender which should be used for the event.</param>
        public static void OnReserveSelectDuration(object sender)
        {
            // This uses the shared empty args, so handlers get no custom data. Callers that need
            // to pass values must use the two-argument overload.
            RaiseEvent(ReserveSelectDurationKey, "ReserveSelectDuration", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// ReserveSelectDuration.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ReserveSelectDuration
        {
            // Handlers are stored by key in the central store rather than in a field. Subscribing
            // twice with the same delegate depends on AddHandler's behaviour for duplicates.
            add { Events.AddHandler(ReserveSelectDurationKey, value); }
            remove { Events.RemoveHandler(ReserveSelectDurationKey, value); }
        }

        /// <summary>
        /// PreviewReserveSelectDuration.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewReserveSelectDuration
        {
            // Preview subscription for ReserveSelectDuration, using the same key as the public
            // event.
            add { Events.AddPreviewHandler(ReserveSelectDurationKey, value); }
            remove { Events.RemovePreviewHandler(ReserveSelectDurationKey, value); }
        }

        #endregion

        #region ReserveSelectGuestsCount

        /// <summary>
        /// Invokes the attached <see cref="ReserveSelectGuestsCount"/> event.
        /// </summary>
        /// <param name="sender">Sender which should be used for the event.</param>
        /// <param name="e">Event data - contains custom parameters for the event.</param>
        public static void OnReserveSelectGuestsCount(object sender, RoutedEventArgs e)
        {
            // The name passed here is "ReserveSelectGuestsCount". It has to track the event's
            // identifier by hand.
            RaiseEvent(ReserveSelectGuestsCountKey, "ReserveSelectGuestsCount", sender, e);
        }

        /// <summary>
        /// Invokes the attached <see cref="ReserveSelectGuestsCount"/> event.
        /// </summary>
        /// <param name="sender">Sender which should be used for the event.</param>
        public static void OnReserveSelectGuestsCount(object sender)
        {
            // Raises with the shared RoutedEventArgsEmpty instance, so no per-call data.
            RaiseEvent(ReserveSelectGuestsCountKey, "ReserveSelectGuestsCount", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// ReserveSelectGuestsCount.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ReserveSelectGuestsCount
        {
            // Keyed by ReserveSelectGuestsCountKey. The preview pair below must use the identical
            // key to stay tied to this event.
            add { Events.AddHandler(ReserveSelectGuestsCountKey, value); }
            remove { Events.RemoveHandler(ReserveSelectGuestsCountKey, value); }
        }

        /// <summary>
        /// PreviewReserveSelectGuestsCount.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewReserveSelectGuestsCount
        {
            // Internal preview hook for ReserveSelectGuestsCount.
            add { Events.AddPreviewHandler(ReserveSelectGuestsCountKey, value); }
            remove { Events.RemovePreviewHandler(ReserveSelectGuestsCountKey, value); }
        }

        #endregion

        #region CreateReserve

        /// <summary>
        /// Invokes the attached <see cref="CreateReserve"/> event.
        /// </summary>
        /// <param name="sender">Sender which should be used for the event.</param>
        /// <param name="e">Event data - contains custom parameters for the event.</param>
        public static void OnCreateReserve(object sender, RoutedEventArgs e)
        {
            // CreateReserveKey and the "CreateReserve" literal must name the same event.
            RaiseEvent(CreateReserveKey, "CreateReserve", sender, e);
        }

        /// <summary>
        /// Invokes the attached <see cref="CreateReserve"/> event.
        /// </summary>
        /// <param name="sender">Sender which should be used for the event.</param>
        public static void OnCreateReserve(object sender)
        {
            // Argument-free raise that reuses the shared empty args object.
            RaiseEvent(CreateReserveKey, "CreateReserve", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// CreateReserve.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CreateReserve
        {
            // Public subscription for CreateReserve through the keyed store.
            add { Events.AddHandler(CreateReserveKey, value); }
            remove { Events.RemoveHandler(CreateReserveKey, value); }
        }

        /// <summary>
        /// PreviewCreateReserve.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCreateReserve
        {
            // Internal preview subscription that shares CreateReserveKey.
            add { Events.AddPreviewHandler(CreateReserveKey, value); }
            remove { Events.RemovePreviewHandler(CreateReserveKey, value); }
        }

        #endregion

        #region CreateBanquet

        /// <summary>
        /// Invokes the attached <see cref="CreateBanquet"/> event.
        /// </summary>
        /// <param name="sender">Sender which should be used for the event.</param>
        /// <param name="e">Event data - contains custom parameters for the event.</param>
        public static void OnCreateBanquet(object sender, RoutedEventArgs e)
        {
            // CreateBanquet follows the same key-plus-name pattern. Changing the key here without
            // changing the accessors below splits raisers from subscribers.
            RaiseEvent(CreateBanquetKey, "CreateBanquet", sender, e);
        }

        /// <summary>
        /// Invokes the attached <see cref="CreateBanquet"/> event.
        /// </summary>
        /// <param name="sender">Sender which should be used for the event.</param>
        public static void OnCreateBanquet(object sender)
        {
            // Reuses RoutedEventArgsEmpty, so the args are not unique to this raise.
            RaiseEvent(CreateBanquetKey, "CreateBanquet", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// CreateBanquet.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CreateBanquet
        {
            // Public CreateBanquet handlers are stored under CreateBanquetKey.
            add { Events.AddHandler(CreateBanquetKey, value); }
            remove { Events.RemoveHandler(CreateBanquetKey, value); }
        }

        /// <summary>
        /// PreviewCreateBanquet.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCreateBanquet
        {
            // Preview handlers use the same CreateBanquetKey.
            add { Events.AddPreviewHandler(CreateBanquetKey, value); }
            remove { Events.RemovePreviewHandler(CreateBanquetKey, value); }
        }

        #endregion

        #region OrderPrintServiceCheque

        /// <summary>
        /// Invokes the attached <see cref="OrderPrintServiceCheque"/> event.
        /// </summary>
        /// <param name="sender">Sender which should be used for the event.</param>
        /// <param name="e">Event data - contains custom parameters for the event.</param>
        public static void OnOrderPrintServiceCheque(object sender, RoutedEventArgs e)
        {
            // The name literal must match OrderPrintServiceCheque. The key must be distinct from
            // OrderPrintPreliminaryChequeKey, or one print request would reach both sets of
            // handlers.
            RaiseEvent(OrderPrintServiceChequeKey, "OrderPrintServiceCheque", sender, e);
        }

        /// <summary>
        /// Invokes the attached <see cref="OrderPrintServiceCheque"/> event.
        /// </summary>
        /// <param name="sender">Sender which should be used for the event.</param>
        public static void OnOrderPrintServiceCheque(object sender)
        {
            // Raises service-cheque printing with the shared empty args.
            RaiseEvent(OrderPrintServiceChequeKey, "OrderPrintServiceCheque", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// OrderPrintServiceCheque.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> OrderPrintServiceCheque
        {
            // Subscribers are stored under OrderPrintServiceChequeKey.
            add { Events.AddHandler(OrderPrintServiceChequeKey, value); }
            remove { Events.RemoveHandler(OrderPrintServiceChequeKey, value); }
        }

        /// <summary>
        /// PreviewOrderPrintServiceCheque.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewOrderPrintServiceCheque
        {
            // Internal preview list for OrderPrintServiceCheque, on the same key.
            add { Events.AddPreviewHandler(OrderPrintServiceChequeKey, value); }
            remove { Events.RemovePreviewHandler(OrderPrintServiceChequeKey, value); }
        }

        #endregion

        #region OrderPrintPreliminaryCheque

        /// <summary>
        /// Invokes the attached <see cref="OrderPrintPreliminaryCheque"/> event.
        /// </summary>
        /// <param name="sender">Sender which should be used for the event.</param>
        /// <param name="e">Event data - contains custom parameters for the event.</param>
        public static void OnOrderPrintPreliminaryCheque(object sender, RoutedEventArgs e)
        {
            // Keep the "OrderPrintPreliminaryCheque" literal and its key in step. This region sits
            // next to the service-cheque one and is easy to mix up when editing.
            RaiseEvent(OrderPrintPreliminaryChequeKey, "OrderPrintPreliminaryCheque", sender, e);
        }

        /// <summary>
        /// Invokes the attached <see cref="OrderPrintPreliminaryCheque"/> event.
        /// </summary>
        /// <param name="sender">Sender which should be used for the event.</param>
        public static void OnOrderPrintPreliminaryCheque(object sender)
        {
            // Shared empty args, so no data reaches preliminary-cheque handlers from this
            // overload.
            RaiseEvent(OrderPrintPreliminaryChequeKey, "OrderPrintPreliminaryCheque", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// OrderPrintPreliminaryCheque.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> OrderPrintPreliminaryCheque
        {
            // Public subscription keyed by OrderPrintPreliminaryChequeKey.
            add { Events.AddHandler(OrderPrintPreliminaryChequeKey, value); }
            remove { Events.RemoveHandler(OrderPrintPreliminaryChequeKey, value); }
        }

        /// <summary>
        /// PreviewOrderPrintPreliminaryCheque.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewOrderPrintPreliminaryCheque
        {
            // Preview subscription keyed by OrderPrintPreliminaryChequeKey.
            add { Events.AddPreviewHandler(OrderPrintPreliminaryChequeKey, value); }
            remove { Events.RemovePreviewHandler(OrderPrintPreliminaryChequeKey, value); }
        }

        #endregion

        #region CustomerEditPhone

        /// <summary>
        /// Invokes the attached <see cref="CustomerEditPhone"/> event.
        /// </summary>
        /// <param name="sender">Sender which should be used for the event.</param>
        /// <param name="e">Event data - contains custom parameters for the event.</param>
        public static void OnCustomerEditPhone(object sender, RoutedEventArgs e)
        {
            // The CustomerEditPhone raise pairs CustomerEditPhoneKey with its literal name. Each
            // customer field has its own key, so handlers for one field never see another field's
            // raises.
            RaiseEvent(CustomerEditPhoneKey, "CustomerEditPhone", sender, e);
        }

        /// <summary>
        /// Invokes the attached <see cref="CustomerEditPhone"/> event.
        /// </summary>
        /// <param name="sender">Sender which should be used for the event.</param>
        public static void OnCustomerEditPhone(object sender)
        {
            // Uses the shared empty args instance.
            RaiseEvent(CustomerEditPhoneKey, "CustomerEditPhone", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// CustomerEditPhone.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CustomerEditPhone
        {
            // Public handlers are stored under CustomerEditPhoneKey.
            add { Events.AddHandler(CustomerEditPhoneKey, value); }
            remove { Events.RemoveHandler(CustomerEditPhoneKey, value); }
        }

        /// <summary>
        /// PreviewCustomerEditPhone.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCustomerEditPhone
        {
            // Preview handlers are stored under the same key.
            add { Events.AddPreviewHandler(CustomerEditPhoneKey, value); }
            remove { Events.RemovePreviewHandler(CustomerEditPhoneKey, value); }
        }

        #endregion

        #region CustomerEditEmail

        /// <summary>
        /// Invokes the attached <see cref="CustomerEditEmail"/> event.
        /// </summary>
        /// <param name="sender">Sender which should be used for the event.</param>
        /// <param name="e">Event data - contains custom parameters for the event.</param>
        public static void OnCustomerEditEmail(object sender, RoutedEventArgs e)
        {
            // CustomerEditEmailKey and the "CustomerEditEmail" name must agree.
            RaiseEvent(CustomerEditEmailKey, "CustomerEditEmail", sender, e);
        }

        /// <summary>
        /// Invokes the attached <see cref="CustomerEditEmail"/> event.
        /// </summary>
        /// <param name="sender">Sender which should be used for the event.</param>
        public static void OnCustomerEditEmail(object sender)
        {
            // Raise without custom data, using the shared args.
            RaiseEvent(CustomerEditEmailKey, "CustomerEditEmail", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// CustomerEditEmail.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CustomerEditEmail
        {
            // Public CustomerEditEmail subscription via the keyed store.
            add { Events.AddHandler(CustomerEditEmailKey, value); }
            remove { Events.RemoveHandler(CustomerEditEmailKey, value); }
        }

        /// <summary>
        /// PreviewCustomerEditEmail.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCustomerEditEmail
        {
            // Internal preview subscription on CustomerEditEmailKey.
            add { Events.AddPreviewHandler(CustomerEditEmailKey, value); }
            remove { Events.RemovePreviewHandler(CustomerEditEmailKey, value); }
        }

        #endregion

        #region CustomerEditBirthdate

        /// <summary>
        /// Invokes the attached <see cref="CustomerEditBirthdate"/> event.
        /// </summary>
        /// <param name="sender">Sender which should be used for the event.</param>
        /// <param name="e">Event data - contains custom parameters for the event.</param>
        public static void OnCustomerEditBirthdate(object sender, RoutedEventArgs e)
        {
            // The literal "CustomerEditBirthdate" is kept by hand in line with the event
            // identifier.
            RaiseEvent(CustomerEditBirthdateKey, "CustomerEditBirthdate", sender, e);
        }

        /// <summary>
        /// Invokes the attached <see cref="CustomerEditBirthdate"/> event.
        /// </summary>
        /// <param name="sender">Sender which should be used for the event.</param>
        public static void OnCustomerEditBirthdate(object sender)
        {
            // Shared RoutedEventArgsEmpty, with no per-call data.
            RaiseEvent(CustomerEditBirthdateKey, "CustomerEditBirthdate", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// CustomerEditBirthdate.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CustomerEditBirthdate
        {
            // Public handlers are keyed by CustomerEditBirthdateKey.
            add { Events.AddHandler(CustomerEditBirthdateKey, value); }
            remove { Events.RemoveHandler(CustomerEditBirthdateKey, value); }
        }

        /// <summary>
        /// PreviewCustomerEditBirthdate.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCustomerEditBirthdate
        {
            // Preview handlers share CustomerEditBirthdateKey.
            add { Events.AddPreviewHandler(CustomerEditBirthdateKey, value); }
            remove { Events.RemovePreviewHandler(CustomerEditBirthdateKey, value); }
        }

        #endregion

        #region CustomerShowAdditionalInfo

        /// <summary>
        /// Invokes the attached <see cref="CustomerShowAdditionalInfo"/> event.
        /// </summary>
        /// <param name="sender">Sender which should be used for the event.</param>
        /// <param name="e">Event data - contains custom parameters for the event.</param>
        public static void OnCustomerShowAdditionalInfo(object sender, RoutedEventArgs e)
        {
            // CustomerShowAdditionalInfoKey and its name literal must stay matched.
            RaiseEvent(CustomerShowAdditionalInfoKey, "CustomerShowAdditionalInfo", sender, e);
        }

        /// <summary>
        /// Invokes the attached <see cref="CustomerShowAdditionalInfo"/> event.
        /// </summary>
        /// <param name="sender">Sender which should be used for the event.</param>
        public static void OnCustomerShowAdditionalInfo(object sender)
        {
            // Reuses the shared empty args.
            RaiseEvent(CustomerShowAdditionalInfoKey, "CustomerShowAdditionalInfo", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// CustomerShowAdditionalInfo.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CustomerShowAdditionalInfo
        {
            // Public subscription for CustomerShowAdditionalInfo.
            add { Events.AddHandler(CustomerShowAdditionalInfoKey, value); }
            remove { Events.RemoveHandler(CustomerShowAdditionalInfoKey, value); }
        }

        /// <summary>
        /// PreviewCustomerShowAdditionalInfo.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCustomerShowAdditionalInfo
        {
            // Internal preview subscription on the same key.
            add { Events.AddPreviewHandler(CustomerShowAdditionalInfoKey, value); }
            remove { Events.RemovePreviewHandler(CustomerShowAdditionalInfoKey, value); }
        }

        #endregion

        #region CustomerEditGender

        /// <summary>
        /// Invokes the attached <see cref="CustomerEditGender"/> event.
        /// </summary>
        /// <param name="sender">Sender which should be used for the event.</param>
        /// <param name="e">Event data - contains custom parameters for the event.</param>
        public static void OnCustomerEditGender(object sender, RoutedEventArgs e)
        {
            // CustomerEditGenderKey is paired with the "CustomerEditGender" literal.
            RaiseEvent(CustomerEditGenderKey, "CustomerEditGender", sender, e);
        }

        /// <summary>
        /// Invokes the attached <see cref="CustomerEditGender"/> event.
        /// </summary>
        /// <param name="sender">Sender which should be used for the event.</param>
        public static void OnCustomerEditGender(object sender)
        {
            // Raise with the shared empty args.
            RaiseEvent(CustomerEditGenderKey, "CustomerEditGender", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// CustomerEditGender.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CustomerEditGender
        {
            // Public CustomerEditGender handlers are stored under their key.
            add { Events.AddHandler(CustomerEditGenderKey, value); }
            remove { Events.RemoveHandler(CustomerEditGenderKey, value); }
        }

        /// <summary>
        /// PreviewCustomerEditGender.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCustomerEditGender
        {
            // Preview CustomerEditGender handlers are stored under the same key.
            add { Events.AddPreviewHandler(CustomerEditGenderKey, value); }
            remove { Events.RemovePreviewHandler(CustomerEditGenderKey, value); }
        }

        #endregion

        #region CustomerEditBlackListInfo

        /// <summary>
        /// Invokes the attached <see cref="CustomerEditBlackListInfo"/> event.
        /// </summary>
        /// <param name="sender">Sender which should be used for the event.</param>
        /// <param name="e">Event data - contains custom parameters for the event.</param>
        public static void OnCustomerEditBlackListInfo(object sender, RoutedEventArgs e)
        {
            // The key and the name literal for CustomerEditBlackListInfo must stay in step.
            RaiseEvent(CustomerEditBlackListInfoKey, "CustomerEditBlackListInfo", sender, e);
        }

        /// <summary>
        /// Invokes the attached <see cref="CustomerEditBlackListInfo"/> event.
        /// </summary>
        /// <param name="sender">Sender which should be used for the event.</param>
        public static void OnCustomerEditBlackListInfo(object sender)
        {
            // Shared empty args, so no data is passed.
            RaiseEvent(CustomerEditBlackListInfoKey, "CustomerEditBlackListInfo", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// CustomerEditBlackListInfo.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CustomerEditBlackListInfo
        {
            // Public subscription keyed by CustomerEditBlackListInfoKey.
            add { Events.AddHandler(CustomerEditBlackListInfoKey, value); }
            remove { Events.RemoveHandler(CustomerEditBlackListInfoKey, value); }
        }

        /// <summary>
        /// PreviewCustomerEditBlackListInfo.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCustomerEditBlackListInfo
        {
            // Preview subscription keyed by CustomerEditBlackListInfoKey.
            add { Events.AddPreviewHandler(CustomerEditBlackListInfoKey, value); }
            remove { Events.RemovePreviewHandler(CustomerEditBlackListInfoKey, value); }
        }

        #endregion

        #region SelectCustomerAddressRuDaData

        /// <summary>
        /// Invokes the attached <see cref="SelectCustomerAddressRuDaData"/> event.
        /// </summary>
        /// <param name="sender">Sender which should be used for the event.</param>
        /// <param name="e">Event data - contains custom parameters for the event.</param>
        public static void OnSelectCustomerAddressRuDaData(object sender, RoutedEventArgs e)
        {
            // SelectCustomerAddressRuDaData has its own key, separate from
            // SelectCustomerAddressKey. Raising one never reaches the other's handlers even though
            // the names share a prefix.
            RaiseEvent(SelectCustomerAddressRuDaDataKey, "SelectCustomerAddressRuDaData", sender, e);
        }

        /// <summary>
        /// Invokes the attached <see cref="SelectCustomerAddressRuDaData"/> event.
        /// </summary>
        /// <param name="sender">Sender which should be used for the event.</param>
        public static void OnSelectCustomerAddressRuDaData(object sender)
        {
            // Uses the shared empty args instance.
            RaiseEvent(SelectCustomerAddressRuDaDataKey, "SelectCustomerAddressRuDaData", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// SelectCustomerAddressRuDaData.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> SelectCustomerAddressRuDaData
        {
            // Public handlers are stored under SelectCustomerAddressRuDaDataKey.
            add { Events.AddHandler(SelectCustomerAddressRuDaDataKey, value); }
            remove { Events.RemoveHandler(SelectCustomerAddressRuDaDataKey, value); }
        }

        /// <summary>
        /// PreviewSelectCustomerAddressRuDaData.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewSelectCustomerAddressRuDaData
        {
            // Preview handlers are stored under the same key.
            add { Events.AddPreviewHandler(SelectCustomerAddressRuDaDataKey, value); }
            remove { Events.RemovePreviewHandler(SelectCustomerAddressRuDaDataKey, value); }
        }

        #endregion

        #region SelectCustomerAddress

        /// <summary>
        /// Invokes the attached <see cref="SelectCustomerAddress"/> event.
        /// </summary>
        /// <param name="sender">Sender which should be used for the event.</param>
        /// <param name="e">Event data - contains custom parameters for the event.</param>
        public static void OnSelectCustomerAddress(object sender, RoutedEventArgs e)
        {
            // SelectCustomerAddressKey must not be confused with the RuDaData key above. Each name
            // literal must match its own event.
            RaiseEvent(SelectCustomerAddressKey, "SelectCustomerAddress", sender, e);
        }

        /// <summary>
        /// Invokes the attached <see cref="SelectCustomerAddress"/> event.
        /// </summary>
        /// <param name="sender">Sender which should be used for the event.</param>
        public static void OnSelectCustomerAddress(object sender)
        {
            // Argument-free raise with the shared args.
            RaiseEvent(SelectCustomerAddressKey, "SelectCustomerAddress", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// SelectCustomerAddress.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> SelectCustomerAddress
        {
            // Public SelectCustomerAddress subscription.
            add { Events.AddHandler(SelectCustomerAddressKey, value); }
            remove { Events.RemoveHandler(SelectCustomerAddressKey, value); }
        }

        /// <summary>
        /// PreviewSelectCustomerAddress.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewSelectCustomerAddress
        {
            // Internal preview SelectCustomerAddress subscription on the same key.
            add { Events.AddPreviewHandler(SelectCustomerAddressKey, value); }
            remove { Events.RemovePreviewHandler(SelectCustomerAddressKey, value); }
        }

        #endregion

        #region SelectStreetCity

        /// <summary>
        /// Invokes the attached <see cref="SelectStreetCity"/> event.
        /// </summary>
        /// <param name="sender">Sender which should be used for the event.</param>
        /// <param name="e">Event data - contains custom parameters for the event.</param>
        public static void OnSelectStreetCity(object sender, RoutedEventArgs e)
        {
            // SelectStreetCityKey is paired with the "SelectStreetCity" literal.
            RaiseEvent(SelectStreetCityKey, "SelectStreetCity", sender, e);
        }

        /// <summary>
        /// Invokes the attached <see cref="SelectStreetCity"/> event.
        /// </summary>
        /// <param name="sender">Sender which should be used for the event.</param>
        public static void OnSelectStreetCity(object sender)
        {
            // Shared empty args.
            RaiseEvent(SelectStreetCityKey, "SelectStreetCity", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// SelectStreetCity.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> SelectStreetCity
        {
            // Public handlers are keyed by SelectStreetCityKey.
            add { Events.AddHandler(SelectStreetCityKey, value); }
            remove { Events.RemoveHandler(SelectStreetCityKey, value); }
        }

        /// <summary>
        /// PreviewSelectStreetCity.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewSelectStreetCity
        {
            // Preview handlers share SelectStreetCityKey.
            add { Events.AddPreviewHandler(SelectStreetCityKey, value); }
            remove { Events.RemovePreviewHandler(SelectStreetCityKey, value); }
        }

        #endregion

        #region PrintTablesReserveInfo

        /// <summary>
        /// Invokes the attached <see cref="PrintTablesReserveInfo"/> event.
        /// </summary>
        /// <param name="sender">Sender which should be used for the event.</param>
        /// <param name="e">Event data - contains custom parameters for the event.</param>
        public static void OnPrintTablesReserveInfo(object sender, RoutedEventArgs e)
        {
            // PrintTablesReserveInfoKey and its name literal must match.
            RaiseEvent(PrintTablesReserveInfoKey, "PrintTablesReserveInfo", sender, e);
        }

        /// <summary>
        /// Invokes the attached <see cref="PrintTablesReserveInfo"/> event.
        /// </summary>
        /// <param name="sender">Sender which should be used for the event.</param>
        public static void OnPrintTablesReserveInfo(object sender)
        {
            // Raise with shared empty args.
            RaiseEvent(PrintTablesReserveInfoKey, "PrintTablesReserveInfo", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// PrintTablesReserveInfo.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> PrintTablesReserveInfo
        {
            // Public subscription for PrintTablesReserveInfo.
            add { Events.AddHandler(PrintTablesReserveInfoKey, value); }
            remove { Events.RemoveHandler(PrintTablesReserveInfoKey, value); }
        }

        /// <summary>
        /// PreviewPrintTablesReserveInfo.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewPrintTablesReserveInfo
        {
            // Preview subscription for PrintTablesReserveInfo, on the same key.
            add { Events.AddPreviewHandler(PrintTablesReserveInfoKey, value); }
            remove { Events.RemovePreviewHandler(PrintTablesReserveInfoKey, value); }
        }

        #endregion

        #region MinutesUpClick

        /// <summary>
        /// Invokes the attached <see cref="MinutesUpClick"/> event.
        /// </summary>
        /// <param name="sender">Sender which should be used for the event.</param>
        /// <param name="e">Event data - contains custom parameters for the event.</param>
        public static void OnMinutesUpClick(object sender, RoutedEventArgs e)
        {
            // Each time-picker button has its own key: minutes up and down, hours up and down.
            // Swapping two keys would invert the direction the handlers react to.
            RaiseEvent(MinutesUpClickKey, "MinutesUpClick", sender, e);
        }

        /// <summary>
        /// Invokes the attached <see cref="MinutesUpClick"/> event.
        /// </summary>
        /// <param name="sender">Sender which should be used for the event.</param>
        public static void OnMinutesUpClick(object sender)
        {
            // Shared empty args, so handlers learn the direction only from which event fired.
            RaiseEvent(MinutesUpClickKey, "MinutesUpClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// MinutesUpClick.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> MinutesUpClick
        {
            // Public MinutesUpClick handlers are stored under MinutesUpClickKey.
            add { Events.AddHandler(MinutesUpClickKey, value); }
            remove { Events.RemoveHandler(MinutesUpClickKey, value); }
        }

        /// <summary>
        /// PreviewMinutesUpClick.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewMinutesUpClick
        {
            // Preview MinutesUpClick handlers are stored under the same key.
            add { Events.AddPreviewHandler(MinutesUpClickKey, value); }
            remove { Events.RemovePreviewHandler(MinutesUpClickKey, value); }
        }

        #endregion

        #region MinutesDownClick

        /// <summary>
        /// Invokes the attached <see cref="MinutesDownClick"/> event.
        /// </summary>
        /// <param name="sender">Sender which should be used for the event.</param>
        /// <param name="e">Event data - contains custom parameters for the event.</param>
        public static void OnMinutesDownClick(object sender, RoutedEventArgs e)
        {
            // MinutesDownClickKey and its literal must stay distinct from the "up" pair.
            RaiseEvent(MinutesDownClickKey, "MinutesDownClick", sender, e);
        }

        /// <summary>
        /// Invokes the attached <see cref="MinutesDownClick"/> event.
        /// </summary>
        /// <param name="sender">Sender which should be used for the event.</param>
        public static void OnMinutesDownClick(object sender)
        {
            // Shared empty args.
            RaiseEvent(MinutesDownClickKey, "MinutesDownClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// MinutesDownClick.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> MinutesDownClick
        {
            // Public MinutesDownClick subscription.
            add { Events.AddHandler(MinutesDownClickKey, value); }
            remove { Events.RemoveHandler(MinutesDownClickKey, value); }
        }

        /// <summary>
        /// PreviewMinutesDownClick.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewMinutesDownClick
        {
            // Preview MinutesDownClick subscription.
            add { Events.AddPreviewHandler(MinutesDownClickKey, value); }
            remove { Events.RemovePreviewHandler(MinutesDownClickKey, value); }
        }

        #endregion

        #region HoursUpClick

        /// <summary>
        /// Invokes the attached <see cref="HoursUpClick"/> event.
        /// </summary>
        /// <param name="sender">Sender which should be used for the event.</param>
        /// <param name="e">Event data - contains custom parameters for the event.</param>
        public static void OnHoursUpClick(object sender, RoutedEventArgs e)
        {
            // HoursUpClickKey is paired with "HoursUpClick".
            RaiseEvent(HoursUpClickKey, "HoursUpClick", sender, e);
        }

        /// <summary>
        /// Invokes the attached <see cref="HoursUpClick"/> event.
        /// </summary>
        /// <param name="sender">Sender which should be used for the event.</param>
        public static void OnHoursUpClick(object sender)
        {
            // Shared empty args.
            RaiseEvent(HoursUpClickKey, "HoursUpClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// HoursUpClick.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> HoursUpClick
        {
            // Public HoursUpClick subscription.
            add { Events.AddHandler(HoursUpClickKey, value); }
            remove { Events.RemoveHandler(HoursUpClickKey, value); }
        }

        /// <summary>
        /// PreviewHoursUpClick.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewHoursUpClick
        {
            // Preview HoursUpClick subscription.
            add { Events.AddPreviewHandler(HoursUpClickKey, value); }
            remove { Events.RemovePreviewHandler(HoursUpClickKey, value); }
        }

        #endregion

        #region HoursDownClick

        /// <summary>
        /// Invokes the attached <see cref="HoursDownClick"/> event.
        /// </summary>
        /// <param name="sender">Sender which should be used for the event.</param>
        /// <param name="e">Event data - contains custom parameters for the event.</param>
        public static void OnHoursDownClick(object sender, RoutedEventArgs e)
        {
            // HoursDownClickKey is paired with "HoursDownClick".
            RaiseEvent(HoursDownClickKey, "HoursDownClick", sender, e);
        }

        /// <summary>
        /// Invokes the attached <see cref="HoursDownClick"/> event.
        /// </summary>
        /// <param name="sender">Sender which should be used for the event.</param>
        public static void OnHoursDownClick(object sender)
        {
            // Shared empty args.
            RaiseEvent(HoursDownClickKey, "HoursDownClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// HoursDownClick.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> HoursDownClick
        {
            // Public HoursDownClick subscription.
            add { Events.AddHandler(HoursDownClickKey, value); }
            remove { Events.RemoveHandler(HoursDownClickKey, value); }
        }

        /// <summary>
        /// PreviewHoursDownClick.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewHoursDownClick
        {
            // Preview HoursDownClick subscription.
            add { Events.AddPreviewHandler(HoursDownClickKey, value); }
            remove { Events.RemovePreviewHandler(HoursDownClickKey, value); }
        }

        #endregion

        #region SelectedOptionSelectionChanged

        /// <summary>
        /// Invokes the attached <see cref="SelectedOptionSelectionChanged"/> event.
        /// </summary>
        /// <param name="sender">Sender which should be used for the event.</param>
        /// <param name="e">Event data - contains custom parameters for the event.</param>
        public static void OnSelectedOptionSelectionChanged(object sender, RoutedEventArgs e)
        {
            // The selection itself is not carried by the empty-args overload. Callers that need to
            // pass the chosen option must use this two-argument form.
            RaiseEvent(SelectedOptionSelectionChangedKey, "SelectedOptionSelectionChanged", sender, e);
        }

        /// <summary>
        /// Invokes the attached <see cref="SelectedOptionSelectionChanged"/> event.
        /// </summary>
        /// <param name="sender">Sender which should be used for the event.</param>
        public static void OnSelectedOptionSelectionChanged(object sender)
        {
            // Shared empty args, so handlers must read the selection from the sender or their own
            // state.
            RaiseEvent(SelectedOptionSelectionChangedKey, "SelectedOptionSelectionChanged", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// SelectedOptionSelectionChanged.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> SelectedOptionSelectionChanged
        {
            // Public handlers are keyed by SelectedOptionSelectionChangedKey.
            add { Events.AddHandler(SelectedOptionSelectionChangedKey, value); }
            remove { Events.RemoveHandler(SelectedOptionSelectionChangedKey, value); }
        }

        /// <summary>
        /// PreviewSelectedOptionSelectionChanged.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewSelectedOptionSelectionChanged
        {
            // Preview handlers share that key.
            add { Events.AddPreviewHandler(SelectedOptionSelectionChangedKey, value); }
            remove { Events.RemovePreviewHandler(SelectedOptionSelectionChangedKey, value); }
        }

        #endregion

        #region DeleteOrder

        /// <summary>
        /// Invokes the attached <see cref="DeleteOrder"/> event.
        /// </summary>
        /// <param name="sender">Sender which should be used for the event.</param>
        /// <param name="e">Event data - contains custom parameters for the event.</param>
        public static void OnDeleteOrder(object sender, RoutedEventArgs e)
        {
            // DeleteOrderKey and its literal must match. Internal preview handlers on the same key
            // are also reached by this raise.
            RaiseEvent(DeleteOrderKey, "DeleteOrder", sender, e);
        }

        /// <summary>
        /// Invokes the attached <see cref="DeleteOrder"/> event.
        /// </summary>
        /// <param name="sender">Sender which should be used for the event.</param>
        public static void OnDeleteOrder(object sender)
        {
            // Shared empty args, so no order is identified by the args themselves.
            RaiseEvent(DeleteOrderKey, "DeleteOrder", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// DeleteOrder.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> DeleteOrder
        {
            // Public DeleteOrder subscription.
            add { Events.AddHandler(DeleteOrderKey, value); }
            remove { Events.RemoveHandler(DeleteOrderKey, value); }
        }

        /// <summary>
        /// PreviewDeleteOrder.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewDeleteOrder
        {
            // Internal preview DeleteOrder subscription on the same key.
            add { Events.AddPreviewHandler(DeleteOrderKey, value); }
            remove { Events.RemovePreviewHandler(DeleteOrderKey, value); }
        }

        #endregion

        #region ChooseEmployeeToSubstitute

        /// <summary>
        /// Invokes the attached <see cref="ChooseEmployeeToSubstitute"/> event.
        /// </summary>
        /// <param name="sender">Sender which should be used for the event.</param>
        /// <param name="e">Event data - contains custom parameters for the event.</param>
        public static void OnChooseEmployeeToSubstitute(object sender, RoutedEventArgs e)
        {
            // ChooseEmployeeToSubstituteKey is paired with its name literal. It starts the set of
            // substitution events that follows.
            RaiseEvent(ChooseEmployeeToSubstituteKey, "ChooseEmployeeToSubstitute", sender, e);
        }

        /// <summary>
        /// Invokes the attached <see cref="ChooseEmployeeToSubstitute"/> event.
        /// </summary>
        /// <param name="sender">Sender which should be used for the event.</param>
        public static void OnChooseEmployeeToSubstitute(object sender)
        {
            // Shared empty args.
            RaiseEvent(ChooseEmployeeToSubstituteKey, "ChooseEmployeeToSubstitute", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// ChooseEmployeeToSubstitute.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ChooseEmployeeToSubstitute
        {
            // Public ChooseEmployeeToSubstitute subscription.
            add { Events.AddHandler(ChooseEmployeeToSubstituteKey, value); }
            remove { Events.RemoveHandler(ChooseEmployeeToSubstituteKey, value); }
        }

        /// <summary>
        /// PreviewChooseEmployeeToSubstitute.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewChooseEmployeeToSubstitute
        {
            // Preview ChooseEmployeeToSubstitute subscription.
            add { Events.AddPreviewHandler(ChooseEmployeeToSubstituteKey, value); }
            remove { Events.RemovePreviewHandler(ChooseEmployeeToSubstituteKey, value); }
        }

        #endregion

        #region PrevSubstitutionStep

        /// <summary>
        /// Invokes the attached <see cref="PrevSubstitutionStep"/> event.
        /// </summary>
        /// <param name="sender">Sender which should be used for the event.</param>
        /// <param name="e">Event data - contains custom parameters for the event.</param>
        public static void OnPrevSubstitutionStep(object sender, RoutedEventArgs e)
        {
            // The Prev and Next step events use separate keys. Mixing them up would move the
            // substitution steps the wrong way.
            RaiseEvent(PrevSubstitutionStepKey, "PrevSubstitutionStep", sender, e);
        }

        /// <summary>
        /// Invokes the attached <see cref="PrevSubstitutionStep"/> event.
        /// </summary>
        /// <param name="sender">Sender which should be used for the event.</param>
        public static void OnPrevSubstitutionStep(object sender)
        {
            // Shared empty args, so the step direction comes only from which event is raised.
            RaiseEvent(PrevSubstitutionStepKey, "PrevSubstitutionStep", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// PrevSubstitutionStep.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> PrevSubstitutionStep
        {
            // Public PrevSubstitutionStep subscription.
            add { Events.AddHandler(PrevSubstitutionStepKey, value); }
            remove { Events.RemoveHandler(PrevSubstitutionStepKey, value); }
        }

        /// <summary>
        /// PreviewPrevSubstitutionStep.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewPrevSubstitutionStep
        {
            // Preview PrevSubstitutionStep subscription.
            add { Events.AddPreviewHandler(PrevSubstitutionStepKey, value); }
            remove { Events.RemovePreviewHandler(PrevSubstitutionStepKey, value); }
        }

        #endregion

        #region NextSubstitutionStep

        /// <summary>
        /// Invokes the attached <see cref="NextSubstitutionStep"/> event.
        /// </summary>
        /// <param name="sender">Sender which should be used for the event.</param>
        /// <param name="e">Event data - contains custom parameters for the event.</param>
        public static void OnNextSubstitutionStep(object sender, RoutedEventArgs e)
        {
            // NextSubstitutionStepKey is paired with "NextSubstitutionStep".
            RaiseEvent(NextSubstitutionStepKey, "NextSubstitutionStep", sender, e);
        }

        /// <summary>
        /// Invokes the attached <see cref="NextSubstitutionStep"/> event.
        /// </summary>
        /// <param name="sender">Sender which should be used for the event.</param>
        public static void OnNextSubstitutionStep(object sender)
        {
            // Shared empty args.
            RaiseEvent(NextSubstitutionStepKey, "NextSubstitutionStep", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// NextSubstitutionStep.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> NextSubstitutionStep
        {
            // Public NextSubstitutionStep subscription.
            add { Events.AddHandler(NextSubstitutionStepKey, value); }
            remove { Events.RemoveHandler(NextSubstitutionStepKey, value); }
        }

        /// <summary>
        /// PreviewNextSubstitutionStep.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewNextSubstitutionStep
        {
            // Preview NextSubstitutionStep subscription.
            add { Events.AddPreviewHandler(NextSubstitutionStepKey, value); }
            remove { Events.RemovePreviewHandler(NextSubstitutionStepKey, value); }
        }

        #endregion

        #region ConfirmSubstitution

        /// <summary>
        /// Invokes the attached <see cref="ConfirmSubstitution"/> event.
        /// </summary>
        /// <param name="sender">Sender which should be used for the event.</param>
        /// <param name="e">Event data - contains custom parameters for the event.</param>
        public static void OnConfirmSubstitution(object sender, RoutedEventArgs e)
        {
            // ConfirmSubstitutionKey is paired with its literal.
            RaiseEvent(ConfirmSubstitutionKey, "ConfirmSubstitution", sender, e);
        }

        /// <summary>
        /// Invokes the attached <see cref="ConfirmSubstitution"/> event.
        /// </summary>
        /// <param name="sender">Sender which should be used for the event.</param>
        public static void OnConfirmSubstitution(object sender)
        {
            // Shared empty args.
            RaiseEvent(ConfirmSubstitutionKey, "ConfirmSubstitution", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// ConfirmSubstitution.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ConfirmSubstitution
        {
            // Public ConfirmSubstitution subscription.
            add { Events.AddHandler(ConfirmSubstitutionKey, value); }
            remove { Events.RemoveHandler(ConfirmSubstitutionKey, value); }
        }

        /// <summary>
        /// PreviewConfirmSubstitution.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewConfirmSubstitution
        {
            // Preview ConfirmSubstitution subscription.
            add { Events.AddPreviewHandler(ConfirmSubstitutionKey, value); }
            remove { Events.RemovePreviewHandler(ConfirmSubstitutionKey, value); }
        }

        #endregion

        #region SubstitutionCommentChanged

        /// <summary>
        /// Invokes the attached <see cref="SubstitutionCommentChanged"/> event.
        /// </summary>
        /// <param name="sender">Sender which should be used for the event.</param>
        /// <param name="e">Event data - contains custom parameters for the event.</param>
        public static void OnSubstitutionCommentChanged(object sender, RoutedEventArgs e)
        {
            // The comment text is not in the empty-args overload. Callers wanting to pass it need
            // this overload with custom args.
            RaiseEvent(SubstitutionCommentChangedKey, "SubstitutionCommentChanged", sender, e);
        }

        /// <summary>
        /// Invokes the attached <see cref="SubstitutionCommentChanged"/> event.
        /// </summary>
        /// <param name="sender">Sender which should be used for the event.</param>
        public static void OnSubstitutionCommentChanged(object sender)
        {
            // Shared empty args.
            RaiseEvent(SubstitutionCommentChangedKey, "SubstitutionCommentChanged", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// SubstitutionCommentChanged.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> SubstitutionCommentChanged
        {
            // Only a public accessor pair exists for SubstitutionCommentChanged. No internal
            // preview event is declared here, so preview subscription for this key goes through
            // nothing in this region.
            add { Events.AddHandler(SubstitutionCommentChangedKey, value); }
            remove { Events.RemoveHandler(SubstitutionCommentChangedKey, value); }
        }

        #endregion
    }
}
