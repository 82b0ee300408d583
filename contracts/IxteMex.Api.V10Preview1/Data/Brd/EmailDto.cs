using System;

namespace IxteMex.Api.Data.Brd
{
    [Serializable]
    public class EmailDto
    {
        public string EmailValue { get; set; }
        public bool IsMain { get; set; }
        public string Comment { get; set; }
    }
}
