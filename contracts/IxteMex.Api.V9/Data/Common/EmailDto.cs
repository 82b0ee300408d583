namespace IxteMex.Api.Data.Common
{
    public class EmailDto
    {
        public string EmailValue { get; set; }

        public bool IsMain { get; set; }

        public string Comment { get; set; }
    }
}
