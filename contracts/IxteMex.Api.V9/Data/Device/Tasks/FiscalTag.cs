using System.Collections.Generic;

namespace IxteMex.Api.Data.Device.Tasks
{
    public class FiscalTag
    {
        public string Code { get; set; }

        public decimal Value { get; set; }

        public List<FiscalTag> ChildTags { get; set; }
    }
}
