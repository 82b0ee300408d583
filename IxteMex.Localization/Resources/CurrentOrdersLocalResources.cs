namespace IxteMex.Localization.Resources
{
    public class CurrentOrdersLocalResources
    {
        private static readonly Brarovo.Framework.Localization.Localizer Localizer = Brarovo.Framework.Localization.Localizer.Create("CurrentOrdersLocalResources.resx", "IxteMex.Localization.Resources.CurrentOrdersLocalResources", System.Reflection.Assembly.GetExecutingAssembly());
        public static string All
        {
            get
            {
                return Localizer.GetStringFromResources("All");
            }
        }
        public static string CannotChangeOrderPaymentType
        {
            get
            {
                return Localizer.GetStringFromResources("CannotChangeOrderPaymentType");
            }
        }
        public static string CannotConfirmEInvoiceNumberProcessed
        {
            get
            {
                return Localizer.GetStringFromResources("CannotConfirmEInvoiceNumberProcessed");
            }
        }
        public static string CannotPrintVatInvoiceBecauseClosedOnAnotherTerminal
        {
            get
            {
                return Localizer.GetStringFromResources("CannotPrintVatInvoiceBecauseClosedOnAnotherTerminal");
            }
        }
        public static string CannotStornoOrderBecauseClosedOnAnotherTerminal
        {
            get
            {
                return Localizer.GetStringFromResources("CannotStornoOrderBecauseClosedOnAnotherTerminal");
            }
        }
        public static string CannotStornoOrderFromClosedSession
        {
            get
            {
                return Localizer.GetStringFromResources("CannotStornoOrderFromClosedSession");
            }
        }
        public static string ChooserSearchTypeClosedOrdersTitlePopup
        {
            get
            {
                return Localizer.GetStringFromResources("ChooserSearchTypeClosedOrdersTitlePopup");
            }
        }
        public static string CustomerLinkedToOrderFormat
        {
            get
            {
                return Localizer.GetStringFromResources("CustomerLinkedToOrderFormat");
            }
        }
        public static string FailedToChangeOrderPaymentTypeFormat
        {
            get
            {
                return Localizer.GetStringFromResources("FailedToChangeOrderPaymentTypeFormat");
            }
        }
        public static string FilterAllGroups
        {
            get
            {
                return Localizer.GetStringFromResources("FilterAllGroups");
            }
        }
        public static string FilterCurrentGroup
        {
            get
            {
                return Localizer.GetStringFromResources("FilterCurrentGroup");
            }
        }
        public static string InvoicePrintingOperationError
        {
            get
            {
                return Localizer.GetStringFromResources("InvoicePrintingOperationError");
            }
        }
        public static string InvoicePrintingOperationIsInProgress
        {
            get
            {
                return Localizer.GetStringFromResources("InvoicePrintingOperationIsInProgress");
            }
        }
        public static string OrderDeletionFFSingleEmptyOrderUnavailable
        {
            get
            {
                return Localizer.GetStringFromResources("OrderDeletionFFSingleEmptyOrderUnavailable");
            }
        }
        public static string OrderDeletionUnavailableTitle
        {
            get
            {
                return Localizer.GetStringFromResources("OrderDeletionUnavailableTitle");
            }
        }
        public static string SearchByDateClosedOrder
        {
            get
            {
                return Localizer.GetStringFromResources("SearchByDateClosedOrder");
            }
        }
        public static string SearchByDefaultClosedOrder
        {
            get
            {
                return Localizer.GetStringFromResources("SearchByDefaultClosedOrder");
            }
        }
        public static string SearchByExternalNumberClosedOrder
        {
            get
            {
                return Localizer.GetStringFromResources("SearchByExternalNumberClosedOrder");
            }
        }
        public static string SearchByNumberClosedOrder
        {
            get
            {
                return Localizer.GetStringFromResources("SearchByNumberClosedOrder");
            }
        }
        public static string SelectDocumentForDeletion
        {
            get
            {
                return Localizer.GetStringFromResources("SelectDocumentForDeletion");
            }
        }
        public static string SelectOrderForDeletion
        {
            get
            {
                return Localizer.GetStringFromResources("SelectOrderForDeletion");
            }
        }
        public static string SelectOrderForStorno
        {
            get
            {
                return Localizer.GetStringFromResources("SelectOrderForStorno");
            }
        }
        public static string SelectPreliminaryOrder
        {
            get
            {
                return Localizer.GetStringFromResources("SelectPreliminaryOrder");
            }
        }
        public static string SelectedFilters
        {
            get
            {
                return Localizer.GetStringFromResources("SelectedFilters");
            }
        }
        public static string UseTerminalFormat
        {
            get
            {
                return Localizer.GetStringFromResources("UseTerminalFormat");
            }
        }
    }
}
