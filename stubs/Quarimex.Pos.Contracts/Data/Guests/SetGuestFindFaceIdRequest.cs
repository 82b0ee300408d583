// Stand-in for Quarimex.Pos.Contracts.Data.Guests.SetGuestFindFaceIdRequest (card/loyalty POS server contract, not served by any registry): sets a guest's face id.
namespace Quarimex.Pos.Contracts.Data.Guests
{
    public class SetGuestFindFaceIdRequest
    {
        public SetGuestFindFaceIdRequest(string findFaceId, AuthData authData)
        {
            FindFaceId = findFaceId;
            AuthData = authData;
        }

        public string FindFaceId { get; set; }
        public AuthData AuthData { get; set; }
    }
}
