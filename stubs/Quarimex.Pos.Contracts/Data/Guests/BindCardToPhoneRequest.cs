// Stand-in for Quarimex.Pos.Contracts.Data.Guests.BindCardToPhoneRequest (card/loyalty POS server contract, not served by any registry): binds a card to a phone number.
namespace Quarimex.Pos.Contracts.Data.Guests
{
    public class BindCardToPhoneRequest
    {
        public BindCardToPhoneRequest()
        {
        }

        public BindCardToPhoneRequest(string cardNumber, string phoneNumber)
        {
            CardNumber = cardNumber;
            PhoneNumber = phoneNumber;
        }

        public string CardNumber { get; set; }
        public string PhoneNumber { get; set; }
    }
}
