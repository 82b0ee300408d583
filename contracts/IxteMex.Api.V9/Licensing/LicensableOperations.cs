namespace IxteMex.Api.Licensing
{
    public enum LicensableOperations
    {
    }
}
