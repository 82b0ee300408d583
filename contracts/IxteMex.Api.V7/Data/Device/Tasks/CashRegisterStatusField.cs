namespace IxteMex.Api.Data.Device.Tasks
{
    public enum CashRegisterStatusField
    {
        ERROR_CODE,
        REGISTER_DATE_TIME,
        IS_OFD_CONNECTED,
        SESSION_STATUS,
        RESTAURANT_MODE,
        OFFLINE_MODE,
        FISCAL_STORAGE,
        EXTENDED_STATUS,
        OFD_RESPONSE_CODE,
        FN_RESPONSE_CODE,
        OFD_BUFFERED_DOCUMENTS,
        OFD_DOCUMENT_NUMBER,
        OFD_URL,
        OFD_ORG_NAME,
        OFD_SALES_ADDRESS,
        REGISTRATION_NUMBER,
        OFD_CHEQUE_DATE_TIME,
        OFD_CHEQUE_SUM,
        OFD_TAXPAYERINN_NUMBER,
        STATUS_BAR_INFO,
    }
}
