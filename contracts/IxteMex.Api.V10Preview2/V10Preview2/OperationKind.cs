namespace IxteMex.Api.V10Preview2
{
    /// <summary>
    /// The kind of cash register operation of a cheque task, as this preview names it: another member set
    /// than V10's IxteMex.Api.Data.Device.Tasks.OperationKind, found first from the preview's namespaces.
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
