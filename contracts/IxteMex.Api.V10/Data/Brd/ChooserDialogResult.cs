namespace IxteMex.Api.Data.Brd
{
    public enum ChooserDialogResult
    {
        CANCEL,
        CanceledByUser,
        Closed,
        NO,
        YES,
        Ok,
        Cancel,
        Skip,
    }
}
