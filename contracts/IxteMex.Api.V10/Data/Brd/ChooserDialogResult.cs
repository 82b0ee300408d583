namespace IxteMex.Api.Data.Brd
{
    public enum ChooserDialogResult
    {
        CanceledByUser,
    }
}
