namespace IxteMex.Api.Data.Device.Tasks
{
    /// <summary>The kind of cash register operation a cheque task runs as.</summary>
    public enum OperationKind
    {
        X_REPORT,
        Z_REPORT,
        PRINT_TEXT,
        GET_REGISTER_STATUS,
        GET_FISCAL_TAGS,
        KKM_REQUEST,
        BILL,
        CUSTOMER_DISPLAY_TEXT,
        DIRECT_IO_COMMAND,
        SEND_PLU,
        UNKNOWN,
        ADD_EMPLOYEE,
        FREE_TARIFF_INFO,
        EINVOICE_TOKEN,
        CASH_INOUT,
        OPEN_SESSION,
        OFD_EXCHANGE,
        GET_FISCALMODULE_STATUS,
        CHECK_FFD12_MARKING,
        FFD10_CORRECTION,
        GET_PLU_SEND_STATUS,
        AUTOSEARCH_SETTINGS,
        CONFIGURE_DEVICE_SETTINGS,
        CHECK_IDENTIFIER_CODE,
        GET_IDENTIFIER_CODE_SUPPORT,
        FFD12_FISCAL_VERIFICATION,
        GET_FISCALMODULE_WARNINGS,
        EINVOICE_TYPE,
        GET_DEVICE_INFO,
        REPRINT_DOCUMENT
    }
}
