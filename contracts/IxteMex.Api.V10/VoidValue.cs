namespace IxteMex.Api
{
    public enum VoidValue
    {
        Default,
    }
}
