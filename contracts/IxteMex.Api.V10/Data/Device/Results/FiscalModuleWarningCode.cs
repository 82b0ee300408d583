namespace IxteMex.Api.Data.Device.Results
{
    public enum FiscalModuleWarningCode
    {
        BatteryAlmostDischarged,
        FiscalDriveAlmostOutOfMemory,
        FiscalDrivePhysicalErrorsSuspected,
        ShiftLongerThan24H,
    }
}
