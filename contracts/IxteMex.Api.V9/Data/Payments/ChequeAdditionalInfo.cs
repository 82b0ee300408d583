namespace IxteMex.Api.Data.Payments
{
    public class ChequeAdditionalInfo
    {
        public string Phone { get; set; }

        public string Email { get; set; }

        public object SettlementPlace { get; set; }
    }
}
