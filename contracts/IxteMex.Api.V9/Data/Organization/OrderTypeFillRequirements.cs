namespace IxteMex.Api.Data.Organization
{
    public enum OrderTypeFillRequirements
    {
        NOT_REQUIRED,
        TAB_NAME_FILLING_ONLY,
        CONTACT_INFO_FILLING_ONLY,
        TAB_NAME_AND_CONTACT_INFO_FILLING
    }
}
