namespace IxteMex.Api.Data.Organization
{
    public enum OrderTypeFillRequirements
    {
        NONE,
        X_AND_Z,
        X_OR_Z,
        Z_ONLY,
    }
}
