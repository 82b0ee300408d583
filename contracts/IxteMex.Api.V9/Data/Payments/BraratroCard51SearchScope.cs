namespace IxteMex.Api.Data.Payments
{
    public enum BraratroCard51SearchScope
    {
        UserCards,
        OrganizationCards,
        GroupCards,
        BonusCards,
        Users
    }
}
