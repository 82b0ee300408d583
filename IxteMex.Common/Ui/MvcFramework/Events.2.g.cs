namespace IxteMex.Common.Ui.MvcFramework
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using IxteMex.Common.Ui.MvcFramework;
    
    
    /// <summary>
    /// Contains definitions of events.
    /// </summary>
    public static partial class Events
    {
        /// <summary>
        /// Raises CashRegisterEditCustomerDisplayRows event with the provided arguments.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        public static void OnCashRegisterEditCustomerDisplayRows(object sender, RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(CashRegisterEditCustomerDisplayRowsKey, "CashRegisterEditCustomerDisplayRows", sender, e);
        }
        
        /// <summary>
        /// Raises CashRegisterEditCustomerDisplayRows event with the provided arguments.
        /// </summary>
        /// <param name="sender">Sender.</param>
        public static void OnCashRegisterEditCustomerDisplayRows(object sender)
        {
            RaiseEvent<RoutedEventArgs>(CashRegisterEditCustomerDisplayRowsKey, "CashRegisterEditCustomerDisplayRows", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Occurs when CustomerDisplayRows property is changed.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CashRegisterEditCustomerDisplayRows
        {
            add { AddHandler<RoutedEventArgs>(CashRegisterEditCustomerDisplayRowsKey, value); }
            remove { RemoveHandler(CashRegisterEditCustomerDisplayRowsKey, value); }
        }
        
        /// <summary>
        /// Occurs when a CustomerDisplayRows property changed. This event coicides with the corresponding 'preview' event.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterEditCustomerDisplayRows
        {
            add { AddPreviewHandler<RoutedEventArgs>(CashRegisterEditCustomerDisplayRowsKey, value); }
            remove { RemovePreviewHandler(CashRegisterEditCustomerDisplayRowsKey, value); }
        }
        
        /// <summary>
        /// Raises CashRegisterEditCloseEncashmentSetup event with the provided arguments.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        public static void OnCashRegisterEditCloseEncashmentSetup(object sender, RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(CashRegisterEditCloseEncashmentSetupKey, "CashRegisterEditCloseEncashmentSetup", sender, e);
        }
        
        /// <summary>
        /// Raises CashRegisterEditCloseEncashmentSetup event with the provided arguments.
        /// </summary>
        /// <param name="sender">Sender.</param>
        public static void OnCashRegisterEditCloseEncashmentSetup(object sender)
        {
            RaiseEvent<RoutedEventArgs>(CashRegisterEditCloseEncashmentSetupKey, "CashRegisterEditCloseEncashmentSetup", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Occurs when CloseEncashmentSetup property is changed.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CashRegisterEditCloseEncashmentSetup
        {
            add { AddHandler<RoutedEventArgs>(CashRegisterEditCloseEncashmentSetupKey, value); }
            remove { RemoveHandler(CashRegisterEditCloseEncashmentSetupKey, value); }
        }
        
        /// <summary>
        /// Occurs when a CloseEncashmentSetup property changed. This event coicides with the corresponding 'preview' event.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterEditCloseEncashmentSetup
        {
            add { AddPreviewHandler<RoutedEventArgs>(CashRegisterEditCloseEncashmentSetupKey, value); }
            remove { RemovePreviewHandler(CashRegisterEditCloseEncashmentSetupKey, value); }
        }
        
        /// <summary>
        /// Raises CashRegisterEditHostPort event with the provided arguments.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        public static void OnCashRegisterEditHostPort(object sender, RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(CashRegisterEditHostPortKey, "CashRegisterEditHostPort", sender, e);
        }
        
        /// <summary>
        /// Raises CashRegisterEditHostPort event with the provided arguments.
        /// </summary>
        /// <param name="sender">Sender.</param>
        public static void OnCashRegisterEditHostPort(object sender)
        {
            RaiseEvent<RoutedEventArgs>(CashRegisterEditHostPortKey, "CashRegisterEditHostPort", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Occurs when HostPort property is changed.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CashRegisterEditHostPort
        {
            add { AddHandler<RoutedEventArgs>(CashRegisterEditHostPortKey, value); }
            remove { RemoveHandler(CashRegisterEditHostPortKey, value); }
        }
        
        /// <summary>
        /// Occurs when a HostPort property changed. This event coicides with the corresponding 'preview' event.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterEditHostPort
        {
            add { AddPreviewHandler<RoutedEventArgs>(CashRegisterEditHostPortKey, value); }
            remove { RemovePreviewHandler(CashRegisterEditHostPortKey, value); }
        }
        
        /// <summary>
        /// Raises CashRegisterEditModel event with the provided arguments.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        public static void OnCashRegisterEditModel(object sender, RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(CashRegisterEditModelKey, "CashRegisterEditModel", sender, e);
        }
        
        /// <summary>
        /// Raises CashRegisterEditModel event with the provided arguments.
        /// </summary>
        /// <param name="sender">Sender.</param>
        public static void OnCashRegisterEditModel(object sender)
        {
            RaiseEvent<RoutedEventArgs>(CashRegisterEditModelKey, "CashRegisterEditModel", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Occurs when Model property is changed.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CashRegisterEditModel
        {
            add { AddHandler<RoutedEventArgs>(CashRegisterEditModelKey, value); }
            remove { RemoveHandler(CashRegisterEditModelKey, value); }
        }
        
        /// <summary>
        /// Occurs when a Model property changed. This event coicides with the corresponding 'preview' event.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterEditModel
        {
            add { AddPreviewHandler<RoutedEventArgs>(CashRegisterEditModelKey, value); }
            remove { RemovePreviewHandler(CashRegisterEditModelKey, value); }
        }
        
        /// <summary>
        /// Raises CashRegisterEditOfdVersion event with the provided arguments.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        public static void OnCashRegisterEditOfdVersion(object sender, RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(CashRegisterEditOfdVersionKey, "CashRegisterEditOfdVersion", sender, e);
        }
        
        /// <summary>
        /// Raises CashRegisterEditOfdVersion event with the provided arguments.
        /// </summary>
        /// <param name="sender">Sender.</param>
        public static void OnCashRegisterEditOfdVersion(object sender)
        {
            RaiseEvent<RoutedEventArgs>(CashRegisterEditOfdVersionKey, "CashRegisterEditOfdVersion", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Occurs when OfdVersion property is changed.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CashRegisterEditOfdVersion
        {
            add { AddHandler<RoutedEventArgs>(CashRegisterEditOfdVersionKey, value); }
            remove { RemoveHandler(CashRegisterEditOfdVersionKey, value); }
        }
        
        /// <summary>
        /// Occurs when a OfdVersion property changed. This event coicides with the corresponding 'preview' event.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterEditOfdVersion
        {
            add { AddPreviewHandler<RoutedEventArgs>(CashRegisterEditOfdVersionKey, value); }
            remove { RemovePreviewHandler(CashRegisterEditOfdVersionKey, value); }
        }
        
        /// <summary>
        /// Raises CashRegisterEditOposName event with the provided arguments.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        public static void OnCashRegisterEditOposName(object sender, RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(CashRegisterEditOposNameKey, "CashRegisterEditOposName", sender, e);
        }
        
        /// <summary>
        /// Raises CashRegisterEditOposName event with the provided arguments.
        /// </summary>
        /// <param name="sender">Sender.</param>
        public static void OnCashRegisterEditOposName(object sender)
        {
            RaiseEvent<RoutedEventArgs>(CashRegisterEditOposNameKey, "CashRegisterEditOposName", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Occurs when OposName property is changed.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CashRegisterEditOposName
        {
            add { AddHandler<RoutedEventArgs>(CashRegisterEditOposNameKey, value); }
            remove { RemoveHandler(CashRegisterEditOposNameKey, value); }
        }
        
        /// <summary>
        /// Occurs when a OposName property changed. This event coicides with the corresponding 'preview' event.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterEditOposName
        {
            add { AddPreviewHandler<RoutedEventArgs>(CashRegisterEditOposNameKey, value); }
            remove { RemovePreviewHandler(CashRegisterEditOposNameKey, value); }
        }
        
        /// <summary>
        /// Raises CashRegisterEditPassword event with the provided arguments.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        public static void OnCashRegisterEditPassword(object sender, RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(CashRegisterEditPasswordKey, "CashRegisterEditPassword", sender, e);
        }
        
        /// <summary>
        /// Raises CashRegisterEditPassword event with the provided arguments.
        /// </summary>
        /// <param name="sender">Sender.</param>
        public static void OnCashRegisterEditPassword(object sender)
        {
            RaiseEvent<RoutedEventArgs>(CashRegisterEditPasswordKey, "CashRegisterEditPassword", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Occurs when Password property is changed.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CashRegisterEditPassword
        {
            add { AddHandler<RoutedEventArgs>(CashRegisterEditPasswordKey, value); }
            remove { RemoveHandler(CashRegisterEditPasswordKey, value); }
        }
        
        /// <summary>
        /// Occurs when a Password property changed. This event coicides with the corresponding 'preview' event.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterEditPassword
        {
            add { AddPreviewHandler<RoutedEventArgs>(CashRegisterEditPasswordKey, value); }
            remove { RemovePreviewHandler(CashRegisterEditPasswordKey, value); }
        }
        
        /// <summary>
        /// Raises CashRegisterEditPaymentType event with the provided arguments.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        public static void OnCashRegisterEditPaymentType(object sender, RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(CashRegisterEditPaymentTypeKey, "CashRegisterEditPaymentType", sender, e);
        }
        
        /// <summary>
        /// Raises CashRegisterEditPaymentType event with the provided arguments.
        /// </summary>
        /// <param name="sender">Sender.</param>
        public static void OnCashRegisterEditPaymentType(object sender)
        {
            RaiseEvent<RoutedEventArgs>(CashRegisterEditPaymentTypeKey, "CashRegisterEditPaymentType", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Occurs when PaymentType property is changed.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CashRegisterEditPaymentType
        {
            add { AddHandler<RoutedEventArgs>(CashRegisterEditPaymentTypeKey, value); }
            remove { RemoveHandler(CashRegisterEditPaymentTypeKey, value); }
        }
        
        /// <summary>
        /// Occurs when a PaymentType property changed. This event coicides with the corresponding 'preview' event.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterEditPaymentType
        {
            add { AddPreviewHandler<RoutedEventArgs>(CashRegisterEditPaymentTypeKey, value); }
            remove { RemovePreviewHandler(CashRegisterEditPaymentTypeKey, value); }
        }
        
        /// <summary>
        /// Raises CashRegisterEditPortNumber event with the provided arguments.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        public static void OnCashRegisterEditPortNumber(object sender, RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(CashRegisterEditPortNumberKey, "CashRegisterEditPortNumber", sender, e);
        }
        
        /// <summary>
        /// Raises CashRegisterEditPortNumber event with the provided arguments.
        /// </summary>
        /// <param name="sender">Sender.</param>
        public static void OnCashRegisterEditPortNumber(object sender)
        {
            RaiseEvent<RoutedEventArgs>(CashRegisterEditPortNumberKey, "CashRegisterEditPortNumber", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Occurs when PortNumber property is changed.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CashRegisterEditPortNumber
        {
            add { AddHandler<RoutedEventArgs>(CashRegisterEditPortNumberKey, value); }
            remove { RemoveHandler(CashRegisterEditPortNumberKey, value); }
        }
        
        /// <summary>
        /// Occurs when a PortNumber property changed. This event coicides with the corresponding 'preview' event.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterEditPortNumber
        {
            add { AddPreviewHandler<RoutedEventArgs>(CashRegisterEditPortNumberKey, value); }
            remove { RemovePreviewHandler(CashRegisterEditPortNumberKey, value); }
        }
        
        /// <summary>
        /// Raises CashRegisterEditPortType event with the provided arguments.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        public static void OnCashRegisterEditPortType(object sender, RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(CashRegisterEditPortTypeKey, "CashRegisterEditPortType", sender, e);
        }
        
        /// <summary>
        /// Raises CashRegisterEditPortType event with the provided arguments.
        /// </summary>
        /// <param name="sender">Sender.</param>
        public static void OnCashRegisterEditPortType(object sender)
        {
            RaiseEvent<RoutedEventArgs>(CashRegisterEditPortTypeKey, "CashRegisterEditPortType", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Occurs when PortType property is changed.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CashRegisterEditPortType
        {
            add { AddHandler<RoutedEventArgs>(CashRegisterEditPortTypeKey, value); }
            remove { RemoveHandler(CashRegisterEditPortTypeKey, value); }
        }
        
        /// <summary>
        /// Occurs when a PortType property changed. This event coicides with the corresponding 'preview' event.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterEditPortType
        {
            add { AddPreviewHandler<RoutedEventArgs>(CashRegisterEditPortTypeKey, value); }
            remove { RemovePreviewHandler(CashRegisterEditPortTypeKey, value); }
        }
        
        /// <summary>
        /// Raises CashRegisterEditPrepayRegisterId event with the provided arguments.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        public static void OnCashRegisterEditPrepayRegisterId(object sender, RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(CashRegisterEditPrepayRegisterIdKey, "CashRegisterEditPrepayRegisterId", sender, e);
        }
        
        /// <summary>
        /// Raises CashRegisterEditPrepayRegisterId event with the provided arguments.
        /// </summary>
        /// <param name="sender">Sender.</param>
        public static void OnCashRegisterEditPrepayRegisterId(object sender)
        {
            RaiseEvent<RoutedEventArgs>(CashRegisterEditPrepayRegisterIdKey, "CashRegisterEditPrepayRegisterId", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Occurs when PrepayRegisterId property is changed.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CashRegisterEditPrepayRegisterId
        {
            add { AddHandler<RoutedEventArgs>(CashRegisterEditPrepayRegisterIdKey, value); }
            remove { RemoveHandler(CashRegisterEditPrepayRegisterIdKey, value); }
        }
        
        /// <summary>
        /// Occurs when a PrepayRegisterId property changed. This event coicides with the corresponding 'preview' event.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterEditPrepayRegisterId
        {
            add { AddPreviewHandler<RoutedEventArgs>(CashRegisterEditPrepayRegisterIdKey, value); }
            remove { RemovePreviewHandler(CashRegisterEditPrepayRegisterIdKey, value); }
        }
        
        /// <summary>
        /// Raises CashRegisterEditPrinter event with the provided arguments.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        public static void OnCashRegisterEditPrinter(object sender, RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(CashRegisterEditPrinterKey, "CashRegisterEditPrinter", sender, e);
        }
        
        /// <summary>
        /// Raises CashRegisterEditPrinter event with the provided arguments.
        /// </summary>
        /// <param name="sender">Sender.</param>
        public static void OnCashRegisterEditPrinter(object sender)
        {
            RaiseEvent<RoutedEventArgs>(CashRegisterEditPrinterKey, "CashRegisterEditPrinter", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Occurs when Printer property is changed.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CashRegisterEditPrinter
        {
            add { AddHandler<RoutedEventArgs>(CashRegisterEditPrinterKey, value); }
            remove { RemoveHandler(CashRegisterEditPrinterKey, value); }
        }
        
        /// <summary>
        /// Occurs when a Printer property changed. This event coicides with the corresponding 'preview' event.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterEditPrinter
        {
            add { AddPreviewHandler<RoutedEventArgs>(CashRegisterEditPrinterKey, value); }
            remove { RemovePreviewHandler(CashRegisterEditPrinterKey, value); }
        }
        
        /// <summary>
        /// Raises CashRegisterEditRestaurantPrintOption event with the provided arguments.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        public static void OnCashRegisterEditRestaurantPrintOption(object sender, RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(CashRegisterEditRestaurantPrintOptionKey, "CashRegisterEditRestaurantPrintOption", sender, e);
        }
        
        /// <summary>
        /// Raises CashRegisterEditRestaurantPrintOption event with the provided arguments.
        /// </summary>
        /// <param name="sender">Sender.</param>
        public static void OnCashRegisterEditRestaurantPrintOption(object sender)
        {
            RaiseEvent<RoutedEventArgs>(CashRegisterEditRestaurantPrintOptionKey, "CashRegisterEditRestaurantPrintOption", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Occurs when RestaurantPrintOption property is changed.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CashRegisterEditRestaurantPrintOption
        {
            add { AddHandler<RoutedEventArgs>(CashRegisterEditRestaurantPrintOptionKey, value); }
            remove { RemoveHandler(CashRegisterEditRestaurantPrintOptionKey, value); }
        }
        
        /// <summary>
        /// Occurs when a RestaurantPrintOption property changed. This event coicides with the corresponding 'preview' event.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterEditRestaurantPrintOption
        {
            add { AddPreviewHandler<RoutedEventArgs>(CashRegisterEditRestaurantPrintOptionKey, value); }
            remove { RemovePreviewHandler(CashRegisterEditRestaurantPrintOptionKey, value); }
        }
        
        /// <summary>
        /// Raises CashRegisterEditTaxationSystem event with the provided arguments.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        public static void OnCashRegisterEditTaxationSystem(object sender, RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(CashRegisterEditTaxationSystemKey, "CashRegisterEditTaxationSystem", sender, e);
        }
        
        /// <summary>
        /// Raises CashRegisterEditTaxationSystem event with the provided arguments.
        /// </summary>
        /// <param name="sender">Sender.</param>
        public static void OnCashRegisterEditTaxationSystem(object sender)
        {
            RaiseEvent<RoutedEventArgs>(CashRegisterEditTaxationSystemKey, "CashRegisterEditTaxationSystem", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Occurs when TaxationSystem property is changed.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CashRegisterEditTaxationSystem
        {
            add { AddHandler<RoutedEventArgs>(CashRegisterEditTaxationSystemKey, value); }
            remove { RemoveHandler(CashRegisterEditTaxationSystemKey, value); }
        }
        
        /// <summary>
        /// Occurs when a TaxationSystem property changed. This event coicides with the corresponding 'preview' event.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterEditTaxationSystem
        {
            add { AddPreviewHandler<RoutedEventArgs>(CashRegisterEditTaxationSystemKey, value); }
            remove { RemovePreviewHandler(CashRegisterEditTaxationSystemKey, value); }
        }
        
        /// <summary>
        /// Raises CashRegisterEditTaxCategory event with the provided arguments.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        public static void OnCashRegisterEditTaxCategory(object sender, RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(CashRegisterEditTaxCategoryKey, "CashRegisterEditTaxCategory", sender, e);
        }
        
        /// <summary>
        /// Raises CashRegisterEditTaxCategory event with the provided arguments.
        /// </summary>
        /// <param name="sender">Sender.</param>
        public static void OnCashRegisterEditTaxCategory(object sender)
        {
            RaiseEvent<RoutedEventArgs>(CashRegisterEditTaxCategoryKey, "CashRegisterEditTaxCategory", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Occurs when TaxCategory property is changed.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CashRegisterEditTaxCategory
        {
            add { AddHandler<RoutedEventArgs>(CashRegisterEditTaxCategoryKey, value); }
            remove { RemoveHandler(CashRegisterEditTaxCategoryKey, value); }
        }
        
        /// <summary>
        /// Occurs when a TaxCategory property changed. This event coicides with the corresponding 'preview' event.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterEditTaxCategory
        {
            add { AddPreviewHandler<RoutedEventArgs>(CashRegisterEditTaxCategoryKey, value); }
            remove { RemovePreviewHandler(CashRegisterEditTaxCategoryKey, value); }
        }
        
        /// <summary>
        /// Raises CashRegisterEditUploadScheme event with the provided arguments.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        public static void OnCashRegisterEditUploadScheme(object sender, RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(CashRegisterEditUploadSchemeKey, "CashRegisterEditUploadScheme", sender, e);
        }
        
        /// <summary>
        /// Raises CashRegisterEditUploadScheme event with the provided arguments.
        /// </summary>
        /// <param name="sender">Sender.</param>
        public static void OnCashRegisterEditUploadScheme(object sender)
        {
            RaiseEvent<RoutedEventArgs>(CashRegisterEditUploadSchemeKey, "CashRegisterEditUploadScheme", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Occurs when UploadScheme property is changed.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CashRegisterEditUploadScheme
        {
            add { AddHandler<RoutedEventArgs>(CashRegisterEditUploadSchemeKey, value); }
            remove { RemoveHandler(CashRegisterEditUploadSchemeKey, value); }
        }
        
        /// <summary>
        /// Occurs when a UploadScheme property changed. This event coicides with the corresponding 'preview' event.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterEditUploadScheme
        {
            add { AddPreviewHandler<RoutedEventArgs>(CashRegisterEditUploadSchemeKey, value); }
            remove { RemovePreviewHandler(CashRegisterEditUploadSchemeKey, value); }
        }
        
        /// <summary>
        /// Raises CashRegisterAddCashDrawer event with the provided arguments.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        public static void OnCashRegisterAddCashDrawer(object sender, RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(CashRegisterAddCashDrawerKey, "CashRegisterAddCashDrawer", sender, e);
        }
        
        /// <summary>
        /// Raises CashRegisterAddCashDrawer event with the provided arguments.
        /// </summary>
        /// <param name="sender">Sender.</param>
        public static void OnCashRegisterAddCashDrawer(object sender)
        {
            RaiseEvent<RoutedEventArgs>(CashRegisterAddCashDrawerKey, "CashRegisterAddCashDrawer", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Occurs when AddCashDrawer property is changed.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CashRegisterAddCashDrawer
        {
            add { AddHandler<RoutedEventArgs>(CashRegisterAddCashDrawerKey, value); }
            remove { RemoveHandler(CashRegisterAddCashDrawerKey, value); }
        }
        
        /// <summary>
        /// Occurs when a AddCashDrawer property changed. This event coicides with the corresponding 'preview' event.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterAddCashDrawer
        {
            add { AddPreviewHandler<RoutedEventArgs>(CashRegisterAddCashDrawerKey, value); }
            remove { RemovePreviewHandler(CashRegisterAddCashDrawerKey, value); }
        }
        
        /// <summary>
        /// Raises CashRegisterMoveDownCashDrawer event with the provided arguments.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        public static void OnCashRegisterMoveDownCashDrawer(object sender, RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(CashRegisterMoveDownCashDrawerKey, "CashRegisterMoveDownCashDrawer", sender, e);
        }
        
        /// <summary>
        /// Raises CashRegisterMoveDownCashDrawer event with the provided arguments.
        /// </summary>
        /// <param name="sender">Sender.</param>
        public static void OnCashRegisterMoveDownCashDrawer(object sender)
        {
            RaiseEvent<RoutedEventArgs>(CashRegisterMoveDownCashDrawerKey, "CashRegisterMoveDownCashDrawer", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Occurs when MoveDownCashDrawer property is changed.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CashRegisterMoveDownCashDrawer
        {
            add { AddHandler<RoutedEventArgs>(CashRegisterMoveDownCashDrawerKey, value); }
            remove { RemoveHandler(CashRegisterMoveDownCashDrawerKey, value); }
        }
        
        /// <summary>
        /// Occurs when a MoveDownCashDrawer property changed. This event coicides with the corresponding 'preview' event.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterMoveDownCashDrawer
        {
            add { AddPreviewHandler<RoutedEventArgs>(CashRegisterMoveDownCashDrawerKey, value); }
            remove { RemovePreviewHandler(CashRegisterMoveDownCashDrawerKey, value); }
        }
        
        /// <summary>
        /// Raises CashRegisterMoveUpCashDrawer event with the provided arguments.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        public static void OnCashRegisterMoveUpCashDrawer(object sender, RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(CashRegisterMoveUpCashDrawerKey, "CashRegisterMoveUpCashDrawer", sender, e);
        }
        
        /// <summary>
        /// Raises CashRegisterMoveUpCashDrawer event with the provided arguments.
        /// </summary>
        /// <param name="sender">Sender.</param>
        public static void OnCashRegisterMoveUpCashDrawer(object sender)
        {
            RaiseEvent<RoutedEventArgs>(CashRegisterMoveUpCashDrawerKey, "CashRegisterMoveUpCashDrawer", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Occurs when MoveUpCashDrawer property is changed.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CashRegisterMoveUpCashDrawer
        {
            add { AddHandler<RoutedEventArgs>(CashRegisterMoveUpCashDrawerKey, value); }
            remove { RemoveHandler(CashRegisterMoveUpCashDrawerKey, value); }
        }
        
        /// <summary>
        /// Occurs when a MoveUpCashDrawer property changed. This event coicides with the corresponding 'preview' event.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterMoveUpCashDrawer
        {
            add { AddPreviewHandler<RoutedEventArgs>(CashRegisterMoveUpCashDrawerKey, value); }
            remove { RemovePreviewHandler(CashRegisterMoveUpCashDrawerKey, value); }
        }
        
        /// <summary>
        /// Raises CashRegisterRemoveCashDrawer event with the provided arguments.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        public static void OnCashRegisterRemoveCashDrawer(object sender, RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(CashRegisterRemoveCashDrawerKey, "CashRegisterRemoveCashDrawer", sender, e);
        }
        
        /// <summary>
        /// Raises CashRegisterRemoveCashDrawer event with the provided arguments.
        /// </summary>
        /// <param name="sender">Sender.</param>
        public static void OnCashRegisterRemoveCashDrawer(object sender)
        {
            RaiseEvent<RoutedEventArgs>(CashRegisterRemoveCashDrawerKey, "CashRegisterRemoveCashDrawer", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Occurs when RemoveCashDrawer property is changed.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CashRegisterRemoveCashDrawer
        {
            add { AddHandler<RoutedEventArgs>(CashRegisterRemoveCashDrawerKey, value); }
            remove { RemoveHandler(CashRegisterRemoveCashDrawerKey, value); }
        }
        
        /// <summary>
        /// Occurs when a RemoveCashDrawer property changed. This event coicides with the corresponding 'preview' event.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCashRegisterRemoveCashDrawer
        {
            add { AddPreviewHandler<RoutedEventArgs>(CashRegisterRemoveCashDrawerKey, value); }
            remove { RemovePreviewHandler(CashRegisterRemoveCashDrawerKey, value); }
        }
        
        /// <summary>
        /// Raises HardwareEditEnumCustomSetting event with the provided arguments.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        public static void OnHardwareEditEnumCustomSetting(object sender, RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(HardwareEditEnumCustomSettingKey, "HardwareEditEnumCustomSetting", sender, e);
        }
        
        /// <summary>
        /// Raises HardwareEditEnumCustomSetting event with the provided arguments.
        /// </summary>
        /// <param name="sender">Sender.</param>
        public static void OnHardwareEditEnumCustomSetting(object sender)
        {
            RaiseEvent<RoutedEventArgs>(HardwareEditEnumCustomSettingKey, "HardwareEditEnumCustomSetting", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Occurs when EnumCustomSetting property is changed.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> HardwareEditEnumCustomSetting
        {
            add { AddHandler<RoutedEventArgs>(HardwareEditEnumCustomSettingKey, value); }
            remove { RemoveHandler(HardwareEditEnumCustomSettingKey, value); }
        }
        
        /// <summary>
        /// Occurs when a EnumCustomSetting property changed. This event coicides with the corresponding 'preview' event.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewHardwareEditEnumCustomSetting
        {
            add { AddPreviewHandler<RoutedEventArgs>(HardwareEditEnumCustomSettingKey, value); }
            remove { RemovePreviewHandler(HardwareEditEnumCustomSettingKey, value); }
        }
        
        /// <summary>
        /// Raises HardwareEditNumberCustomSetting event with the provided arguments.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        public static void OnHardwareEditNumberCustomSetting(object sender, RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(HardwareEditNumberCustomSettingKey, "HardwareEditNumberCustomSetting", sender, e);
        }
        
        /// <summary>
        /// Raises HardwareEditNumberCustomSetting event with the provided arguments.
        /// </summary>
        /// <param name="sender">Sender.</param>
        public static void OnHardwareEditNumberCustomSetting(object sender)
        {
            RaiseEvent<RoutedEventArgs>(HardwareEditNumberCustomSettingKey, "HardwareEditNumberCustomSetting", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Occurs when NumberCustomSetting property is changed.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> HardwareEditNumberCustomSetting
        {
            add { AddHandler<RoutedEventArgs>(HardwareEditNumberCustomSettingKey, value); }
            remove { RemoveHandler(HardwareEditNumberCustomSettingKey, value); }
        }
        
        /// <summary>
        /// Occurs when a NumberCustomSetting property changed. This event coicides with the corresponding 'preview' event.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewHardwareEditNumberCustomSetting
        {
            add { AddPreviewHandler<RoutedEventArgs>(HardwareEditNumberCustomSettingKey, value); }
            remove { RemovePreviewHandler(HardwareEditNumberCustomSettingKey, value); }
        }
        
        /// <summary>
        /// Raises StartExternalCompanySearch event with the provided arguments.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        public static void OnStartExternalCompanySearch(object sender, RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(StartExternalCompanySearchKey, "StartExternalCompanySearch", sender, e);
        }
        
        /// <summary>
        /// Raises StartExternalCompanySearch event with the provided arguments.
        /// </summary>
        /// <param name="sender">Sender.</param>
        public static void OnStartExternalCompanySearch(object sender)
        {
            RaiseEvent<RoutedEventArgs>(StartExternalCompanySearchKey, "StartExternalCompanySearch", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Occurs when StartExternalCompanySearch property is changed.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> StartExternalCompanySearch
        {
            add { AddHandler<RoutedEventArgs>(StartExternalCompanySearchKey, value); }
            remove { RemoveHandler(StartExternalCompanySearchKey, value); }
        }
        
        /// <summary>
        /// Occurs when a StartExternalCompanySearch property changed. This event coicides with the corresponding 'preview' event.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewStartExternalCompanySearch
        {
            add { AddPreviewHandler<RoutedEventArgs>(StartExternalCompanySearchKey, value); }
            remove { RemovePreviewHandler(StartExternalCompanySearchKey, value); }
        }
        
        /// <summary>
        /// Raises OpenOrUpdateExternalCompanySearch event with the provided arguments.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        public static void OnOpenOrUpdateExternalCompanySearch(object sender, RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(OpenOrUpdateExternalCompanySearchKey, "OpenOrUpdateExternalCompanySearch", sender, e);
        }
        
        /// <summary>
        /// Raises OpenOrUpdateExternalCompanySearch event with the provided arguments.
        /// </summary>
        /// <param name="sender">Sender.</param>
        public static void OnOpenOrUpdateExternalCompanySearch(object sender)
        {
            RaiseEvent<RoutedEventArgs>(OpenOrUpdateExternalCompanySearchKey, "OpenOrUpdateExternalCompanySearch", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Occurs when OpenOrUpdateExternalCompanySearch property is changed.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> OpenOrUpdateExternalCompanySearch
        {
            add { AddHandler<RoutedEventArgs>(OpenOrUpdateExternalCompanySearchKey, value); }
            remove { RemoveHandler(OpenOrUpdateExternalCompanySearchKey, value); }
        }
        
        /// <summary>
        /// Occurs when a OpenOrUpdateExternalCompanySearch property changed. This event coicides with the corresponding 'preview' event.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewOpenOrUpdateExternalCompanySearch
        {
            add { AddPreviewHandler<RoutedEventArgs>(OpenOrUpdateExternalCompanySearchKey, value); }
            remove { RemovePreviewHandler(OpenOrUpdateExternalCompanySearchKey, value); }
        }
        
        /// <summary>
        /// Raises ExtendedNumericDefaultValueClicked event with the provided arguments.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        public static void OnExtendedNumericDefaultValueClicked(object sender, RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(ExtendedNumericDefaultValueClickedKey, "ExtendedNumericDefaultValueClicked", sender, e);
        }
        
        /// <summary>
        /// Raises ExtendedNumericDefaultValueClicked event with the provided arguments.
        /// </summary>
        /// <param name="sender">Sender.</param>
        public static void OnExtendedNumericDefaultValueClicked(object sender)
        {
            RaiseEvent<RoutedEventArgs>(ExtendedNumericDefaultValueClickedKey, "ExtendedNumericDefaultValueClicked", sender, RoutedEventArgsEmpty);
        }
        
        /// <summary>
        /// Occurs when ExtendedNumericDefaultValueClicked property is changed.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ExtendedNumericDefaultValueClicked
        {
            add { AddHandler<RoutedEventArgs>(ExtendedNumericDefaultValueClickedKey, value); }
            remove { RemoveHandler(ExtendedNumericDefaultValueClickedKey, value); }
        }
        
        /// <summary>
        /// Occurs when a ExtendedNumericDefaultValueClicked property changed. This event coicides with the corresponding 'preview' event.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewExtendedNumericDefaultValueClicked
        {
            add { AddPreviewHandler<RoutedEventArgs>(ExtendedNumericDefaultValueClickedKey, value); }
            remove { RemovePreviewHandler(ExtendedNumericDefaultValueClickedKey, value); }
        }
        
        /// <summary>
        /// Raises PublicAdministrationDocumentTypeSelected event with the provided arguments.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        public static void OnPublicAdministrationDocumentTypeSelected(object sender, RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(PublicAdministrationDocumentTypeSelectedKey, "PublicAdministrationDocumentTypeSelected", sender, e);
        }
        
        /// <summary>
        /// Raises PublicAdministrationDocumentTypeSelected event with the provided arguments.
        /// </summary>
        /// <param name="sender">Sender.</param>
        public static void OnPublicAdministrationDocumentTypeSelected(object sender)
        {
            RaiseEvent<RoutedEventArgs>(PublicAdministrationDocumentTypeSelectedKey, "PublicAdministrationDocumentTypeSelected", sender, RoutedEventArgsEmpty);
        }
    }
}
