namespace IxteMex.Api.Data.DataTransferObjects
{
    public class LegalAddress
    {
        public string ZipCode { get; set; }

        public object Country { get; set; }

        public object City { get; set; }

        public object Street { get; set; }

        public object House { get; set; }

        public object Building { get; set; }
    }
}
