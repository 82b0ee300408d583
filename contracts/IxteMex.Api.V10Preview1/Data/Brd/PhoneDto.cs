using System;

namespace IxteMex.Api.Data.Brd
{
    [Serializable]
    public class PhoneDto
    {
        public string PhoneValue { get; set; }
        public bool IsMain { get; set; }
    }
}
