using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Data.DataTransferObjects
{
    /// <summary>
    /// The top level of the menu: the root product groups and the root products.
    /// </summary>
    [Serializable]
    public sealed class HierarchicalMenu
    {
        public List<IProductGroup> ProductGroups { get; set; }

        public List<IProduct> Products { get; set; }
    }
}
