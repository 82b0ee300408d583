/*
 * Describes an incentive program and resolves the product names it covers. GetProductNames draws
 * on one of two sources. When no explicit products are listed, it takes every non-deleted product
 * whose category is in the program's category list. Otherwise it flattens the listed tree entries,
 * descending recursively into groups and their sub-groups.
 */
using System;
using System.Linq;
using Brarovo.Data;
using Brarovo.Data.Decorator;
using Brarovo.Data.Specification;
using Brarovo.Framework.Attributes.DataAccess;
using Brarovo.Framework.Common.XmlSerialization.DataContractDeserializer.Attributes;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
    [ServerRootEntity]
    public sealed partial class IncentiveProgram : ServerEntity, IRmsAssignable<Brarovo.Data.IncentiveProgram>, IIncentiveProgram
    {
        private readonly System.Collections.Generic.IList<ProductCategory> productCategories = new System.Collections.Generic.List<ProductCategory>();

        public RevenueKpiType RevenueKpiType { get; private set; }

        public System.Collections.Generic.Dictionary<decimal, string> RevenueLevelNames { get; private set; }

        public RevenueCalculationType RevenueCalculationType { get; private set; }

        private LocalizableString name;
        public string Name
        {
            get
            {
                return name.Value;
            }
        }

        public string Comment { get; private set; }

        private readonly System.Collections.Generic.IList<IProductTreeEntity> products = new System.Collections.Generic.List<IProductTreeEntity>();

        public System.Collections.Generic.IList<string> GetProductNames()
        {
            // Example: with no products and categories A and B listed, the result is the names of
            // all non-deleted products in A or B. With product X and then group G listed, the
            // result is X's name followed by every name found under G. Duplicate names are not
            // removed.
            return products.Count == 0
                ? ServerEntity.Services.ServerEntities.GetAllNotDeleted<IProduct>().Where(p => productCategories.Contains(p.Category) && !p.Deleted).Select(p => p.Name).ToList()
                : GetFlatList(products).ToList();
        }

        private static System.Collections.Generic.IEnumerable<string> GetFlatList(
            System.Collections.Generic.IEnumerable<IProductTreeEntity> productTreeEntities)
        {
            foreach (IProductTreeEntity productTreeEntity in productTreeEntities)
            {
                // An entry that is not a ProductGroup is treated as a leaf, and its name is
                // yielded only when it is not deleted.
                var productGroup = productTreeEntity as ProductGroup;
                if (productGroup == null)
                {
                    if (!productTreeEntity.Deleted)
                    {
                        yield return productTreeEntity.Name;
                    }
                }
                else
                {
                    // Sub-groups are found by scanning all non-deleted groups for those whose
                    // Parent equals this group, and each is recursed into. Names from deeper
                    // levels therefore come before this group's own products.
                    foreach (string subGroupName in GetFlatList(
                        ServerEntity.Services.ServerEntities.GetAllNotDeleted<IProductGroup>()
                            .Where(subGroup => productGroup.Equals(subGroup.Parent))))
                    {
                        yield return subGroupName;
                    }

                    // The group's direct child products follow, with deleted ones skipped.
                    foreach (var product in ServiceFactory.Instance.Products.GetChildProducts(productGroup).Where(p => !p.Deleted))
                    {
                        yield return product.Name;
                    }
                }
            }
        }

        public SearchType SearchType { get; private set; }

        public IIncentiveProgram MainProgram { get; private set; }

        public bool WithSum { get; private set; }

        public IncentiveProgram()
        {}
    }
}
