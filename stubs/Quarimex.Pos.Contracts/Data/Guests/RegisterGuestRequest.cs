// Stand-in for Quarimex.Pos.Contracts.Data.Guests.RegisterGuestRequest (card/loyalty POS server contract, not served by any registry): registers a new guest.
namespace Quarimex.Pos.Contracts.Data.Guests
{
    public class RegisterGuestRequest
    {
        public RegisterGuestRequest(GuestData guest)
        {
            Guest = guest;
        }

        public GuestData Guest { get; set; }
    }
}
