using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Device.Tasks
{
    [Serializable]
    public class FiscalTag
    {
        public int Code { get; set; }
        public List<FiscalTag> ChildTags { get; set; }
        public string Value { get; set; }
    }
}
