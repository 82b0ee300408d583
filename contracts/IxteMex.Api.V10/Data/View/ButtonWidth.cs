namespace IxteMex.Api.Data.View
{
    public enum ButtonWidth
    {
        Auto,
    }
}
