using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Data.DataTransferObjects
{
    [Serializable]
    public class HierarchicalMenu
    {
        public List<IProduct> Products { get; set; }
        public List<IProductGroup> ProductGroups { get; set; }
    }
}
