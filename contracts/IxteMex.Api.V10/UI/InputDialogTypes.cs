namespace IxteMex.Api.UI
{
    public enum InputDialogTypes
    {
        Card,
        Extended,
        Keyboard,
        Number,
        NotIn,
        TimeSinceOrderStart,
        MoneySeries,
    }
}
