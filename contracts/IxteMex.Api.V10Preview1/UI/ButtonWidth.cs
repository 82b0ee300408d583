namespace IxteMex.Api.UI
{
    public enum ButtonWidth
    {
        Auto,
        OneThird,
        ExtraLong
    }
}
