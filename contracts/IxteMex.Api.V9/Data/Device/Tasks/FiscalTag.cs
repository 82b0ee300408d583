using System.Collections.Generic;

namespace IxteMex.Api.Data.Device.Tasks
{
    public class FiscalTag
    {
        public int Code { get; set; }

        public string Value { get; set; }

        public List<FiscalTag> ChildTags { get; set; }
    }
}
