// Stand-in for braratroCard5.Mobile.Contracts.Data.CheckinRequest (mobile card channel contract, not served by any registry): a guest check-in asked from the mobile app.
namespace braratroCard5.Mobile.Contracts.Data
{
    public class CheckinRequest
    {
        public AuthInfo AuthInfo { get; set; }
        public System.Guid? OrderId { get; set; }
        public string ShortCode { get; set; }
    }
}
