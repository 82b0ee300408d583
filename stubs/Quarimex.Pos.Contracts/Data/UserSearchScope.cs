// Stand-in for Quarimex.Pos.Contracts.Data.UserSearchScope (card/loyalty POS server contract, not served by any registry): where a guest's credential is looked up.
namespace Quarimex.Pos.Contracts.Data
{
    public enum UserSearchScope
    {
        CardNumber,
        Email,
        Phone,
        GuestCardNumber,
        Code,
        Login,
        Name
    }
}
