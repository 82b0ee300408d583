namespace IxteMex.Api.Data.Brd
{
    public enum ChooserDialogResult
    {
        Accept,
        Reject,
        InitialService
    }
}
