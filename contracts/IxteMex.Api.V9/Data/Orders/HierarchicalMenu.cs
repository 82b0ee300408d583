using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Data.Orders
{
    public class HierarchicalMenu
    {
        public object ProductGroups { get; set; }

        public List<IProduct> Products { get; set; }
    }
}
