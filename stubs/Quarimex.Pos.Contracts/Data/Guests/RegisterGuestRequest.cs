// Stand-in for Quarimex.Pos.Contracts.Data.Guests.RegisterGuestRequest (card/loyalty POS server contract, not served by any registry): registers a new guest.
using System;

namespace Quarimex.Pos.Contracts.Data.Guests
{
    public class RegisterGuestRequest
    {
        public RegisterGuestRequest()
        {
        }

        public RegisterGuestRequest(GuestData guest)
        {
            Guest = guest;
        }

        public GuestData Guest { get; set; }
        public string Name { get; set; }
        public string Surname { get; set; }
        public string PhoneNumber { get; set; }
        public string CardNumber { get; set; }
        public string Email { get; set; }
        public string Comment { get; set; }
        public DateTime? Birthday { get; set; }
        public Sex? Sex { get; set; }
    }
}
