namespace IxteMex.Api.Data.Device.Tasks
{
    /// <summary>
    /// The kind of cash register operation a cheque task runs as, as this preview names it (its converter
    /// maps the server's operation types to these 25): another member set than V10's.
    /// </summary>
    public enum OperationKind
    {
        None,
        GetOfdDocumentsCount,
        BillTask,
        ConfigureDeviceSettings,
        XReport,
        ZReport,
        DirectIo,
        GetCashRegisterStatus,
        PrintText,
        PayIn,
        PayOut,
        OpenSession,
        AutoSearchDeviceSettings,
        Ffd10CorrectionTask,
        ReplenishFiscalStorage,
        ChangeOperationModeTask,
        BuyBillTask,
        GetAutonomousOfflineMode,
        ActivateServiceMode,
        CustomerDisplayText,
        GetFiscalTags,
        UploadPlu,
        CheckPluStatus,
        CheckFfd12Marking,
        GetCashDriverInfo
    }
}
