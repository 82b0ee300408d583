// Stand-in for Quarimex.Pos.Contracts.Data.Guests.SetReferrerRequest (card/loyalty POS server contract, not served by any registry): sets who referred a guest, by their credentials or by id.
using System;

namespace Quarimex.Pos.Contracts.Data.Guests
{
    public class SetReferrerRequest
    {
        public SetReferrerRequest(AuthData guestAuthData, AuthData[] referrerAuthData, Guid referrerId)
            : this(guestAuthData, referrerAuthData)
        {
            ReferrerId = referrerId;
        }

        public SetReferrerRequest(AuthData guestAuthData, AuthData[] referrerAuthData)
        {
            GuestAuthData = guestAuthData;
            ReferrerAuthData = referrerAuthData;
        }

        public SetReferrerRequest(AuthData guestAuthData, Guid referrerId)
        {
            GuestAuthData = guestAuthData;
            ReferrerId = referrerId;
        }

        public AuthData GuestAuthData { get; set; }
        public AuthData[] ReferrerAuthData { get; set; }
        public Guid? ReferrerId { get; set; }
    }
}
