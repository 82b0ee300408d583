using IxteMex.Api.Data.Brd;

namespace IxteMex.Api.Data.Payments
{
    public class ChequeAdditionalInfo
    {
        public string Phone { get; set; }

        public IEmail Email { get; set; }

        public string SettlementPlace { get; set; }
    }
}
