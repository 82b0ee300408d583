namespace IxteMex.Api.Data.Brd
{
    public enum ChooserDialogResult
    {
        Ok,
        Cancel,
        Skip,
    }
}
