// Stand-in for Quarimex.Pos.Contracts.Data.Guests.ReferrerInfo (card/loyalty POS server contract, not served by any registry): the guest who referred another.
namespace Quarimex.Pos.Contracts.Data.Guests
{
    public class ReferrerInfo
    {
        public string FullName { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
    }
}
