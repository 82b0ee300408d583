namespace IxteMex.Api.Data.Organization
{
    public enum OrderTypeFillRequirements
    {
        Bill,
        FillTableNumber,
        NoRequirementAndAssignedAutomatically,
        OrderItemsPrinting,
        PrepayOrPayout,
        Products,
        DESKTOP_HOME_DELIVERY,
        DESKTOP_INSIDE,
        DESKTOP_OUTSIDE,
        DESKTOP_TAKEOUT,
        NONE,
        NAME,
        PHONE,
        ADDRESS,
    }
}
