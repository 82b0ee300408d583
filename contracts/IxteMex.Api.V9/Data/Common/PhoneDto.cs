namespace IxteMex.Api.Data.Common
{
    public class PhoneDto
    {
        public string PhoneValue { get; set; }

        public bool IsMain { get; set; }
    }
}
