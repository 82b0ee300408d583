/*
 * Declares application-wide static events on the partial Events class, each identified by a key
 * instead of a delegate field. Code fires one through its On… method, which hands the key, the
 * event's name as a string, the sender and the arguments to RaiseEvent; += and -= run accessors
 * that pass the handler and the same key to AddHandler or RemoveHandler. Most events also have an
 * internal Preview counterpart whose accessors use AddPreviewHandler and RemovePreviewHandler on
 * that key. Raisers with no arguments of their own use the one-parameter overload, which supplies
 * RoutedEventArgsEmpty. Since Events is static, subscriptions belong to no instance.
 */
using System;
using System.Windows;

namespace IxteMex.Common.MVCFramework
{
    public static partial class Events
    {

    /// <summary>
    /// ReserveCancelChanges is the one event here with only a sender-only raiser. No overload
    /// accepts RoutedEventArgs, so anything raised through this method gives handlers
    /// RoutedEventArgsEmpty, and callers cannot attach data of their own.
    /// </summary>
    public static void OnReserveCancelChanges(object sender)
    {
        // The name literal is written out separately from ReserveCancelChangesKey and from the
        // event, so renaming either one leaves this string as it is unless it is edited as well.
        RaiseEvent(ReserveCancelChangesKey, "ReserveCancelChanges", sender, RoutedEventArgsEmpty);
    }

    /// <summary>
    /// Because the accessors are written out, the compiler creates no backing delegate field.
    /// ReserveCancelChanges(...) therefore cannot be invoked directly; the event is fired by
    /// passing its key to RaiseEvent, as OnReserveCancelChanges does.
    /// </summary>
    public static event EventHandler<RoutedEventArgs> ReserveCancelChanges
    {
        // += lands here with value set to the subscribing delegate. That delegate is handed to
        // AddHandler together with the key that the raiser and the preview accessors also use.
        add { AddHandler(ReserveCancelChangesKey, value); }
        remove { RemoveHandler(ReserveCancelChangesKey, value); }
    }

    /// <summary>
    /// Internal, so only code in this assembly can subscribe. It reuses ReserveCancelChangesKey, so
    /// the key alone does not separate preview handlers from ordinary ones; what separates them is
    /// whether AddPreviewHandler or AddHandler is called.
    /// </summary>
    internal static event EventHandler<RoutedEventArgs> PreviewReserveCancelChanges
    {
        add { AddPreviewHandler(ReserveCancelChangesKey, value); }
        remove { RemovePreviewHandler(ReserveCancelChangesKey, value); }
    }

    /// <summary>
    /// Use this overload to carry data. e goes to RaiseEvent exactly as passed, with no null check
    /// and no replacement by RoutedEventArgsEmpty, so a null e is forwarded as null.
    /// </summary>
    public static void OnReserveGoToOrder(object sender, RoutedEventArgs e)
    {
        RaiseEvent(ReserveGoToOrderKey, "ReserveGoToOrder", sender, e);
    }

    /// <summary>
    /// A call with only a sender binds to this overload through overload resolution. It behaves
    /// like calling the two-argument form with RoutedEventArgsEmpty.
    /// </summary>
    public static void OnReserveGoToOrder(object sender)
    {
        RaiseEvent(ReserveGoToOrderKey, "ReserveGoToOrder", sender, RoutedEventArgsEmpty);
    }

    /// <summary>
    /// Handlers are EventHandler&lt;RoutedEventArgs&gt;. When a raiser passes a RoutedEventArgs
    /// subclass through OnReserveGoToOrder(sender, e), a handler must cast e to reach the
    /// subclass's members.
    /// </summary>
    public static event EventHandler<RoutedEventArgs> ReserveGoToOrder
    {
        add { AddHandler(ReserveGoToOrderKey, value); }
        remove { RemoveHandler(ReserveGoToOrderKey, value); }
    }

    /// <summary>
    /// Being internal, this preview event is invisible outside the assembly, so outside callers can
    /// subscribe only through ReserveGoToOrder.
    /// </summary>
    internal static event EventHandler<RoutedEventArgs> PreviewReserveGoToOrder
    {
        add { AddPreviewHandler(ReserveGoToOrderKey, value); }
        remove { RemovePreviewHandler(ReserveGoToOrderKey, value); }
    }

    /// <summary>
    /// ReserveSelectTable follows the same four-member pattern: two raisers, a public event and an
    /// internal preview event. All four must name ReserveSelectTableKey, since the key is the only
    /// link between them in this code.
    /// </summary>
    public static void OnReserveSelectTable(object sender, RoutedEventArgs e)
    {
        RaiseEvent(ReserveSelectTableKey, "ReserveSelectTable", sender, e);
    }

    public static void OnReserveSelectTable(object sender)
    {
        // RoutedEventArgsEmpty is one member reused by every sender-only raiser in this class. A
        // handler must therefore not treat arguments received this way as specific to this event
        // or to this raise.
        RaiseEvent(ReserveSelectTableKey, "ReserveSelectTable", sender, RoutedEventArgsEmpty);
    }

    /// <summary>
    /// Subscribers receive whatever sender the raiser passed, typed as object. Neither raiser
    /// checks its type, so handlers that expect a particular sender must test it themselves.
    /// </summary>
    public static event EventHandler<RoutedEventArgs> ReserveSelectTable
    {
        // Adding the same handler twice passes it to AddHandler twice. Whether it is then called
        // once or twice is decided there, not in this accessor.
        add { AddHandler(ReserveSelectTableKey, value); }
        remove { RemoveHandler(ReserveSelectTableKey, value); }
    }

    /// <summary>
    /// Only code compiled into this assembly can attach here, while both OnReserveSelectTable
    /// overloads are public. Outside code can raise the event but cannot take part in its preview
    /// subscription.
    /// </summary>
    internal static event EventHandler<RoutedEventArgs> PreviewReserveSelectTable
    {
        add { AddPreviewHandler(ReserveSelectTableKey, value); }
        remove { RemovePreviewHandler(ReserveSelectTableKey, value); }
    }

    /// <summary>
    /// The two OnReserveSelectDate overloads differ only in where the arguments come from. Both end
    /// in the same RaiseEvent call with the same key and name.
    /// </summary>
    public static void OnReserveSelectDate(object sender, RoutedEventArgs e)
    {
        RaiseEvent(ReserveSelectDateKey, "ReserveSelectDate", sender, e);
    }

    public static void OnReserveSelectDate(object sender)
    {
        RaiseEvent(ReserveSelectDateKey, "ReserveSelectDate", sender, RoutedEventArgsEmpty);
    }

    public static event EventHandler<RoutedEventArgs> ReserveSelectDate
    {
        add { AddHandler(ReserveSelectDateKey, value); }
        remove { RemoveHandler(ReserveSelectDateKey, value); }
    }

    internal static event EventHandler<RoutedEventArgs> PreviewReserveSelectDate
    {
        add { AddPreviewHandler(ReserveSelectDateKey, value); }
        remove { RemovePreviewHandler(ReserveSelectDateKey, value); }
    }

    /// <summary>
    /// Both OnReserveSelectTime overloads pass identical key and name arguments to RaiseEvent. Only
    /// the fourth argument differs: here it comes from the caller, and in the overload below it is
    /// RoutedEventArgsEmpty.
    /// </summary>
    public static void OnReserveSelectTime(object sender, RoutedEventArgs e)
    {
        RaiseEvent(ReserveSelectTimeKey, "ReserveSelectTime", sender, e);
    }

    public static void OnReserveSelectTime(object sender)
    {
        RaiseEvent(ReserveSelectTimeKey, "ReserveSelectTime", sender, RoutedEventArgsEmpty);
    }

    public static event EventHandler<RoutedEventArgs> ReserveSelectTime
    {
        add { AddHandler(ReserveSelectTimeKey, value); }
        remove { RemoveHandler(ReserveSelectTimeKey, value); }
    }

    internal static event EventHandler<RoutedEventArgs> PreviewReserveSelectTime
    {
        add { AddPreviewHandler(ReserveSelectTimeKey, value); }
        remove { RemovePreviewHandler(ReserveSelectTimeKey, value); }
    }

    /// <summary>
    /// A new event added in this style needs a key, both raisers, the public event and, if wanted,
    /// the internal preview event, with the same key and name in each. ReserveSelectDuration shows
    /// the full set.
    /// </summary>
    public static void OnReserveSelectDuration(object sender, RoutedEventArgs e)
    {
        RaiseEvent(ReserveSelectDurationKey, "ReserveSelectDuration", sender, e);
    }

    public static void OnReserveSelectDuration(object sender)
    {
        RaiseEvent(ReserveSelectDurationKey, "ReserveSelectDuration", sender, RoutedEventArgsEmpty);
    }

    public static event EventHandler<RoutedEventArgs> ReserveSelectDuration
    {
        add { AddHandler(ReserveSelectDurationKey, value); }
        remove { RemoveHandler(ReserveSelectDurationKey, value); }
    }

    internal static event EventHandler<RoutedEventArgs> PreviewReserveSelectDuration
    {
        add { AddPreviewHandler(ReserveSelectDurationKey, value); }
        remove { RemovePreviewHandler(ReserveSelectDurationKey, value); }
    }

    /// <summary>
    /// ReserveSelectGuestsCount has no typed payload. Both raisers hand RaiseEvent only a sender
    /// and a RoutedEventArgs, so any data a handler needs has to come from the sender or from a
    /// subclass passed as e.
    /// </summary>
    public static void OnReserveSelectGuestsCount(object sender, RoutedEventArgs e)
    {
        RaiseEvent(ReserveSelectGuestsCountKey, "ReserveSelectGuestsCount", sender, e);
    }

    public static void OnReserveSelectGuestsCount(object sender)
    {
        RaiseEvent(ReserveSelectGuestsCountKey, "ReserveSelectGuestsCount", sender, RoutedEventArgsEmpty);
    }

    public static event EventHandler<RoutedEventArgs> ReserveSelectGuestsCount
    {
        add { AddHandler(ReserveSelectGuestsCountKey, value); }
        remove { RemoveHandler(ReserveSelectGuestsCountKey, value); }
    }

    internal static event EventHandler<RoutedEventArgs> PreviewReserveSelectGuestsCount
    {
        add { AddPreviewHandler(ReserveSelectGuestsCountKey, value); }
        remove { RemovePreviewHandler(ReserveSelectGuestsCountKey, value); }
    }

    /// <summary>
    /// CreateReserve and the ReserveSelect… events above have separate keys. Raising one never goes
    /// through another's key, so each is raised and subscribed on its own.
    /// </summary>
    public static void OnCreateReserve(object sender, RoutedEventArgs e)
    {
        RaiseEvent(CreateReserveKey, "CreateReserve", sender, e);
    }

    public static void OnCreateReserve(object sender)
    {
        RaiseEvent(CreateReserveKey, "CreateReserve", sender, RoutedEventArgsEmpty);
    }

    /// <summary>
    /// -= passes the delegate to RemoveHandler under CreateReserveKey. The accessor itself keeps no
    /// record of what was added.
    /// </summary>
    public static event EventHandler<RoutedEventArgs> CreateReserve
    {
        add { AddHandler(CreateReserveKey, value); }
        remove { RemoveHandler(CreateReserveKey, value); }
    }

    internal static event EventHandler<RoutedEventArgs> PreviewCreateReserve
    {
        add { AddPreviewHandler(CreateReserveKey, value); }
        remove { RemovePreviewHandler(CreateReserveKey, value); }
    }

    /// <summary>
    /// CreateBanquet mirrors CreateReserve but with CreateBanquetKey and its own name literal.
    /// Copying one block to make another requires changing every key and name occurrence in it.
    /// </summary>
    public static void OnCreateBanquet(object sender, RoutedEventArgs e)
    {
        RaiseEvent(CreateBanquetKey, "CreateBanquet", sender, e);
    }

    public static void OnCreateBanquet(object sender)
    {
        RaiseEvent(CreateBanquetKey, "CreateBanquet", sender, RoutedEventArgsEmpty);
    }

    public static event EventHandler<RoutedEventArgs> CreateBanquet
    {
        add { AddHandler(CreateBanquetKey, value); }
        remove { RemoveHandler(CreateBanquetKey, value); }
    }

    internal static event EventHandler<RoutedEventArgs> PreviewCreateBanquet
    {
        add { AddPreviewHandler(CreateBanquetKey, value); }
        remove { RemovePreviewHandler(CreateBanquetKey, value); }
    }

    /// <summary>
    /// The two OrderPrint… events are raised independently, so a subscriber that reacts to both
    /// attaches to each.
    /// </summary>
    public static void OnOrderPrintServiceCheque(object sender, RoutedEventArgs e)
    {
        RaiseEvent(OrderPrintServiceChequeKey, "OrderPrintServiceCheque", sender, e);
    }

    public static void OnOrderPrintServiceCheque(object sender)
    {
        RaiseEvent(OrderPrintServiceChequeKey, "OrderPrintServiceCheque", sender, RoutedEventArgsEmpty);
    }

    public static event EventHandler<RoutedEventArgs> OrderPrintServiceCheque
    {
        add { AddHandler(OrderPrintServiceChequeKey, value); }
        remove { RemoveHandler(OrderPrintServiceChequeKey, value); }
    }

    internal static event EventHandler<RoutedEventArgs> PreviewOrderPrintServiceCheque
    {
        add { AddPreviewHandler(OrderPrintServiceChequeKey, value); }
        remove { RemovePreviewHandler(OrderPrintServiceChequeKey, value); }
    }

    /// <summary>
    /// OnOrderPrintPreliminaryCheque(sender, e) and OnOrderPrintServiceCheque(sender, e) take
    /// identical parameters. Calling the wrong one compiles without error and simply raises the
    /// other event.
    /// </summary>
    public static void OnOrderPrintPreliminaryCheque(object sender, RoutedEventArgs e)
    {
        RaiseEvent(OrderPrintPreliminaryChequeKey, "OrderPrintPreliminaryCheque", sender, e);
    }

    public static void OnOrderPrintPreliminaryCheque(object sender)
    {
        RaiseEvent(OrderPrintPreliminaryChequeKey, "OrderPrintPreliminaryCheque", sender, RoutedEventArgsEmpty);
    }

    public static event EventHandler<RoutedEventArgs> OrderPrintPreliminaryCheque
    {
        add { AddHandler(OrderPrintPreliminaryChequeKey, value); }
        remove { RemoveHandler(OrderPrintPreliminaryChequeKey, value); }
    }

    internal static event EventHandler<RoutedEventArgs> PreviewOrderPrintPreliminaryCheque
    {
        add { AddPreviewHandler(OrderPrintPreliminaryChequeKey, value); }
        remove { RemovePreviewHandler(OrderPrintPreliminaryChequeKey, value); }
    }

    /// <summary>
    /// CustomerEditPhone starts a run of customer events that differ only in key and name. None
    /// shares a key with another, so each is subscribed to separately.
    /// </summary>
    public static void OnCustomerEditPhone(object sender, RoutedEventArgs e)
    {
        RaiseEvent(CustomerEditPhoneKey, "CustomerEditPhone", sender, e);
    }

    public static void OnCustomerEditPhone(object sender)
    {
        RaiseEvent(CustomerEditPhoneKey, "CustomerEditPhone", sender, RoutedEventArgsEmpty);
    }

    public static event EventHandler<RoutedEventArgs> CustomerEditPhone
    {
        add { AddHandler(CustomerEditPhoneKey, value); }
        remove { RemoveHandler(CustomerEditPhoneKey, value); }
    }

    internal static event EventHandler<RoutedEventArgs> PreviewCustomerEditPhone
    {
        add { AddPreviewHandler(CustomerEditPhoneKey, value); }
        remove { RemovePreviewHandler(CustomerEditPhoneKey, value); }
    }

    public static void OnCustomerEditEmail(object sender, RoutedEventArgs e)
    {
        RaiseEvent(CustomerEditEmailKey, "CustomerEditEmail", sender, e);
    }

    public static void OnCustomerEditEmail(object sender)
    {
        RaiseEvent(CustomerEditEmailKey, "CustomerEditEmail", sender, RoutedEventArgsEmpty);
    }

    public static event EventHandler<RoutedEventArgs> CustomerEditEmail
    {
        add { AddHandler(CustomerEditEmailKey, value); }
        remove { RemoveHandler(CustomerEditEmailKey, value); }
    }

    internal static event EventHandler<RoutedEventArgs> PreviewCustomerEditEmail
    {
        add { AddPreviewHandler(CustomerEditEmailKey, value); }
        remove { RemovePreviewHandler(CustomerEditEmailKey, value); }
    }

    public static void OnCustomerEditBirthdate(object sender, RoutedEventArgs e)
    {
        RaiseEvent(CustomerEditBirthdateKey, "CustomerEditBirthdate", sender, e);
    }

    public static void OnCustomerEditBirthdate(object sender)
    {
        RaiseEvent(CustomerEditBirthdateKey, "CustomerEditBirthdate", sender, RoutedEventArgsEmpty);
    }

    public static event EventHandler<RoutedEventArgs> CustomerEditBirthdate
    {
        add { AddHandler(CustomerEditBirthdateKey, value); }
        remove { RemoveHandler(CustomerEditBirthdateKey, value); }
    }

    internal static event EventHandler<RoutedEventArgs> PreviewCustomerEditBirthdate
    {
        add { AddPreviewHandler(CustomerEditBirthdateKey, value); }
        remove { RemovePreviewHandler(CustomerEditBirthdateKey, value); }
    }

    public static void OnCustomerShowAdditionalInfo(object sender, RoutedEventArgs e)
    {
        RaiseEvent(CustomerShowAdditionalInfoKey, "CustomerShowAdditionalInfo", sender, e);
    }

    public static void OnCustomerShowAdditionalInfo(object sender)
    {
        RaiseEvent(CustomerShowAdditionalInfoKey, "CustomerShowAdditionalInfo", sender, RoutedEventArgsEmpty);
    }

    public static event EventHandler<RoutedEventArgs> CustomerShowAdditionalInfo
    {
        add { AddHandler(CustomerShowAdditionalInfoKey, value); }
        remove { RemoveHandler(CustomerShowAdditionalInfoKey, value); }
    }

    internal static event EventHandler<RoutedEventArgs> PreviewCustomerShowAdditionalInfo
    {
        add { AddPreviewHandler(CustomerShowAdditionalInfoKey, value); }
        remove { RemovePreviewHandler(CustomerShowAdditionalInfoKey, value); }
    }

    public static void OnCustomerEditGender(object sender, RoutedEventArgs e)
    {
        RaiseEvent(CustomerEditGenderKey, "CustomerEditGender", sender, e);
    }

    public static void OnCustomerEditGender(object sender)
    {
        RaiseEvent(CustomerEditGenderKey, "CustomerEditGender", sender, RoutedEventArgsEmpty);
    }

    public static event EventHandler<RoutedEventArgs> CustomerEditGender
    {
        add { AddHandler(CustomerEditGenderKey, value); }
        remove { RemoveHandler(CustomerEditGenderKey, value); }
    }

    internal static event EventHandler<RoutedEventArgs> PreviewCustomerEditGender
    {
        add { AddPreviewHandler(CustomerEditGenderKey, value); }
        remove { RemovePreviewHandler(CustomerEditGenderKey, value); }
    }

    /// <summary>
    /// As with every two-argument raiser here, the arguments object passed to
    /// OnCustomerEditBlackListInfo is forwarded without inspection; this method does not set its
    /// Source or Handled.
    /// </summary>
    public static void OnCustomerEditBlackListInfo(object sender, RoutedEventArgs e)
    {
        RaiseEvent(CustomerEditBlackListInfoKey, "CustomerEditBlackListInfo", sender, e);
    }

    public static void OnCustomerEditBlackListInfo(object sender)
    {
        RaiseEvent(CustomerEditBlackListInfoKey, "CustomerEditBlackListInfo", sender, RoutedEventArgsEmpty);
    }

    public static event EventHandler<RoutedEventArgs> CustomerEditBlackListInfo
    {
        add { AddHandler(CustomerEditBlackListInfoKey, value); }
        remove { RemoveHandler(CustomerEditBlackListInfoKey, value); }
    }

    internal static event EventHandler<RoutedEventArgs> PreviewCustomerEditBlackListInfo
    {
        add { AddPreviewHandler(CustomerEditBlackListInfoKey, value); }
        remove { RemovePreviewHandler(CustomerEditBlackListInfoKey, value); }
    }

    /// <summary>
    /// SelectCustomerAddressRuDaData and SelectCustomerAddress have distinct keys and name strings,
    /// even though one name contains the other. Subscribing to one does not subscribe to the other.
    /// </summary>
    public static void OnSelectCustomerAddressRuDaData(object sender, RoutedEventArgs e)
    {
        RaiseEvent(SelectCustomerAddressRuDaDataKey, "SelectCustomerAddressRuDaData", sender, e);
    }

    public static void OnSelectCustomerAddressRuDaData(object sender)
    {
        RaiseEvent(SelectCustomerAddressRuDaDataKey, "SelectCustomerAddressRuDaData", sender, RoutedEventArgsEmpty);
    }

    public static event EventHandler<RoutedEventArgs> SelectCustomerAddressRuDaData
    {
        add { AddHandler(SelectCustomerAddressRuDaDataKey, value); }
        remove { RemoveHandler(SelectCustomerAddressRuDaDataKey, value); }
    }

    internal static event EventHandler<RoutedEventArgs> PreviewSelectCustomerAddressRuDaData
    {
        add { AddPreviewHandler(SelectCustomerAddressRuDaDataKey, value); }
        remove { RemovePreviewHandler(SelectCustomerAddressRuDaDataKey, value); }
    }

    public static void OnSelectCustomerAddress(object sender, RoutedEventArgs e)
    {
        RaiseEvent(SelectCustomerAddressKey, "SelectCustomerAddress", sender, e);
    }

    public static void OnSelectCustomerAddress(object sender)
    {
        RaiseEvent(SelectCustomerAddressKey, "SelectCustomerAddress", sender, RoutedEventArgsEmpty);
    }

    public static event EventHandler<RoutedEventArgs> SelectCustomerAddress
    {
        add { AddHandler(SelectCustomerAddressKey, value); }
        remove { RemoveHandler(SelectCustomerAddressKey, value); }
    }

    internal static event EventHandler<RoutedEventArgs> PreviewSelectCustomerAddress
    {
        add { AddPreviewHandler(SelectCustomerAddressKey, value); }
        remove { RemovePreviewHandler(SelectCustomerAddressKey, value); }
    }

    public static void OnSelectStreetCity(object sender, RoutedEventArgs e)
    {
        RaiseEvent(SelectStreetCityKey, "SelectStreetCity", sender, e);
    }

    public static void OnSelectStreetCity(object sender)
    {
        RaiseEvent(SelectStreetCityKey, "SelectStreetCity", sender, RoutedEventArgsEmpty);
    }

    public static event EventHandler<RoutedEventArgs> SelectStreetCity
    {
        add { AddHandler(SelectStreetCityKey, value); }
        remove { RemoveHandler(SelectStreetCityKey, value); }
    }

    /// <summary>
    /// The preview accessors take value, the delegate from += or -=, and pass it along with
    /// SelectStreetCityKey. No filtering happens in the accessor.
    /// </summary>
    internal static event EventHandler<RoutedEventArgs> PreviewSelectStreetCity
    {
        add { AddPreviewHandler(SelectStreetCityKey, value); }
        remove { RemovePreviewHandler(SelectStreetCityKey, value); }
    }

    /// <summary>
    /// PrintTablesReserveInfo is separate from the two OrderPrint… events above, and each
    /// print-related name has its own key.
    /// </summary>
    public static void OnPrintTablesReserveInfo(object sender, RoutedEventArgs e)
    {
        RaiseEvent(PrintTablesReserveInfoKey, "PrintTablesReserveInfo", sender, e);
    }

    public static void OnPrintTablesReserveInfo(object sender)
    {
        RaiseEvent(PrintTablesReserveInfoKey, "PrintTablesReserveInfo", sender, RoutedEventArgsEmpty);
    }

    public static event EventHandler<RoutedEventArgs> PrintTablesReserveInfo
    {
        add { AddHandler(PrintTablesReserveInfoKey, value); }
        remove { RemoveHandler(PrintTablesReserveInfoKey, value); }
    }

    internal static event EventHandler<RoutedEventArgs> PreviewPrintTablesReserveInfo
    {
        add { AddPreviewHandler(PrintTablesReserveInfoKey, value); }
        remove { RemovePreviewHandler(PrintTablesReserveInfoKey, value); }
    }

    /// <summary>
    /// MinutesUpClick, MinutesDownClick, HoursUpClick and HoursDownClick are four separate events
    /// with four keys. Nothing here links them, so a listener for all four attaches a handler to
    /// each.
    /// </summary>
    public static void OnMinutesUpClick(object sender, RoutedEventArgs e)
    {
        RaiseEvent(MinutesUpClickKey, "MinutesUpClick", sender, e);
    }

    public static void OnMinutesUpClick(object sender)
    {
        RaiseEvent(MinutesUpClickKey, "MinutesUpClick", sender, RoutedEventArgsEmpty);
    }

    public static event EventHandler<RoutedEventArgs> MinutesUpClick
    {
        add { AddHandler(MinutesUpClickKey, value); }
        remove { RemoveHandler(MinutesUpClickKey, value); }
    }

    internal static event EventHandler<RoutedEventArgs> PreviewMinutesUpClick
    {
        add { AddPreviewHandler(MinutesUpClickKey, value); }
        remove { RemovePreviewHandler(MinutesUpClickKey, value); }
    }

    public static void OnMinutesDownClick(object sender, RoutedEventArgs e)
    {
        RaiseEvent(MinutesDownClickKey, "MinutesDownClick", sender, e);
    }

    public static void OnMinutesDownClick(object sender)
    {
        RaiseEvent(MinutesDownClickKey, "MinutesDownClick", sender, RoutedEventArgsEmpty);
    }

    public static event EventHandler<RoutedEventArgs> MinutesDownClick
    {
        add { AddHandler(MinutesDownClickKey, value); }
        remove { RemoveHandler(MinutesDownClickKey, value); }
    }

    internal static event EventHandler<RoutedEventArgs> PreviewMinutesDownClick
    {
        add { AddPreviewHandler(MinutesDownClickKey, value); }
        remove { RemovePreviewHandler(MinutesDownClickKey, value); }
    }

    public static void OnHoursUpClick(object sender, RoutedEventArgs e)
    {
        RaiseEvent(HoursUpClickKey, "HoursUpClick", sender, e);
    }

    public static void OnHoursUpClick(object sender)
    {
        RaiseEvent(HoursUpClickKey, "HoursUpClick", sender, RoutedEventArgsEmpty);
    }

    public static event EventHandler<RoutedEventArgs> HoursUpClick
    {
        add { AddHandler(HoursUpClickKey, value); }
        remove { RemoveHandler(HoursUpClickKey, value); }
    }

    internal static event EventHandler<RoutedEventArgs> PreviewHoursUpClick
    {
        add { AddPreviewHandler(HoursUpClickKey, value); }
        remove { RemovePreviewHandler(HoursUpClickKey, value); }
    }

    public static void OnHoursDownClick(object sender, RoutedEventArgs e)
    {
        RaiseEvent(HoursDownClickKey, "HoursDownClick", sender, e);
    }

    public static void OnHoursDownClick(object sender)
    {
        RaiseEvent(HoursDownClickKey, "HoursDownClick", sender, RoutedEventArgsEmpty);
    }

    public static event EventHandler<RoutedEventArgs> HoursDownClick
    {
        add { AddHandler(HoursDownClickKey, value); }
        remove { RemoveHandler(HoursDownClickKey, value); }
    }

    internal static event EventHandler<RoutedEventArgs> PreviewHoursDownClick
    {
        add { AddPreviewHandler(HoursDownClickKey, value); }
        remove { RemovePreviewHandler(HoursDownClickKey, value); }
    }

    /// <summary>
    /// SelectedOptionSelectionChanged passes no selection data itself. When called with only a
    /// sender, handlers get RoutedEventArgsEmpty and must read any selected option from elsewhere,
    /// such as the sender.
    /// </summary>
    public static void OnSelectedOptionSelectionChanged(object sender, RoutedEventArgs e)
    {
        RaiseEvent(SelectedOptionSelectionChangedKey, "SelectedOptionSelectionChanged", sender, e);
    }

    public static void OnSelectedOptionSelectionChanged(object sender)
    {
        RaiseEvent(SelectedOptionSelectionChangedKey, "SelectedOptionSelectionChanged", sender, RoutedEventArgsEmpty);
    }

    public static event EventHandler<RoutedEventArgs> SelectedOptionSelectionChanged
    {
        add { AddHandler(SelectedOptionSelectionChangedKey, value); }
        remove { RemoveHandler(SelectedOptionSelectionChangedKey, value); }
    }

    internal static event EventHandler<RoutedEventArgs> PreviewSelectedOptionSelectionChanged
    {
        add { AddPreviewHandler(SelectedOptionSelectionChangedKey, value); }
        remove { RemovePreviewHandler(SelectedOptionSelectionChangedKey, value); }
    }

    /// <summary>
    /// Both DeleteOrder raisers go straight to RaiseEvent, so any condition on whether to raise it
    /// is the caller's to test before calling.
    /// </summary>
    public static void OnDeleteOrder(object sender, RoutedEventArgs e)
    {
        RaiseEvent(DeleteOrderKey, "DeleteOrder", sender, e);
    }

    public static void OnDeleteOrder(object sender)
    {
        RaiseEvent(DeleteOrderKey, "DeleteOrder", sender, RoutedEventArgsEmpty);
    }

    public static event EventHandler<RoutedEventArgs> DeleteOrder
    {
        add { AddHandler(DeleteOrderKey, value); }
        remove { RemoveHandler(DeleteOrderKey, value); }
    }

    internal static event EventHandler<RoutedEventArgs> PreviewDeleteOrder
    {
        add { AddPreviewHandler(DeleteOrderKey, value); }
        remove { RemovePreviewHandler(DeleteOrderKey, value); }
    }

    /// <summary>
    /// ChooseEmployeeToSubstitute and PrevSubstitutionStep are separate events. Neither raiser here
    /// calls the other, so moving between them is up to subscribers.
    /// </summary>
    public static void OnChooseEmployeeToSubstitute(object sender, RoutedEventArgs e)
    {
        RaiseEvent(ChooseEmployeeToSubstituteKey, "ChooseEmployeeToSubstitute", sender, e);
    }

    public static void OnChooseEmployeeToSubstitute(object sender)
    {
        RaiseEvent(ChooseEmployeeToSubstituteKey, "ChooseEmployeeToSubstitute", sender, RoutedEventArgsEmpty);
    }

    public static event EventHandler<RoutedEventArgs> ChooseEmployeeToSubstitute
    {
        add { AddHandler(ChooseEmployeeToSubstituteKey, value); }
        remove { RemoveHandler(ChooseEmployeeToSubstituteKey, value); }
    }

    internal static event EventHandler<RoutedEventArgs> PreviewChooseEmployeeToSubstitute
    {
        add { AddPreviewHandler(ChooseEmployeeToSubstituteKey, value); }
        remove { RemovePreviewHandler(ChooseEmployeeToSubstituteKey, value); }
    }

    /// <summary>
    /// PrevSubstitutionStep has both raisers and the public event but no internal Preview
    /// counterpart. Code in this assembly can therefore attach to it only through
    /// PrevSubstitutionStep itself.
    /// </summary>
    public static void OnPrevSubstitutionStep(object sender, RoutedEventArgs e)
    {
        RaiseEvent(PrevSubstitutionStepKey, "PrevSubstitutionStep", sender, e);
    }

    public static void OnPrevSubstitutionStep(object sender)
    {
        RaiseEvent(PrevSubstitutionStepKey, "PrevSubstitutionStep", sender, RoutedEventArgsEmpty);
    }

    /// <summary>
    /// Its subscribers are added with AddHandler only; no call here passes PrevSubstitutionStepKey
    /// to AddPreviewHandler.
    /// </summary>
    public static event EventHandler<RoutedEventArgs> PrevSubstitutionStep
    {
        add { AddHandler(PrevSubstitutionStepKey, value); }
        remove { RemoveHandler(PrevSubstitutionStepKey, value); }
    }
    }
}
