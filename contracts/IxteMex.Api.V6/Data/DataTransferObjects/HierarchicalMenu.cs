using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Data.DataTransferObjects
{
    /// <summary>
    /// The menu tree from its root: top-level product groups and top-level products.
    /// </summary>
    [Serializable]
    public sealed class HierarchicalMenu
    {
        public List<IProductGroup> ProductGroups { get; set; }

        public List<IProduct> Products { get; set; }
    }
}
