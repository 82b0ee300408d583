using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Device.Tasks
{
    [Serializable]
    public class BillTask
    {
        public List<FiscalTag> FiscalTags { get; set; }
    }
}
