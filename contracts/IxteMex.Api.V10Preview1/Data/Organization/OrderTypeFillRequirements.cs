namespace IxteMex.Api.Data.Organization
{
    public enum OrderTypeFillRequirements
    {
        DESKTOP_HOME_DELIVERY,
        DESKTOP_INSIDE,
        DESKTOP_OUTSIDE,
        DESKTOP_TAKEOUT,
    }
}
