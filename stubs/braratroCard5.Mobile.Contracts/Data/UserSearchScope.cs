// Stand-in for braratroCard5.Mobile.Contracts.Data.UserSearchScope (mobile card channel contract, not served by any registry): where a guest's credential is looked up.
namespace braratroCard5.Mobile.Contracts.Data
{
    public enum UserSearchScope
    {
        Phone,
        CardNumber
    }
}
