using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Data.DataTransferObjects
{
    public class HierarchicalMenu
    {
        public object ProductGroups { get; set; }

        public List<IProduct> Products { get; set; }
    }
}
