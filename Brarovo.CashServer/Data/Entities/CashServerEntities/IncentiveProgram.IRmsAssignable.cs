using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
    public sealed partial class IncentiveProgram
    {
        /// <summary>
        /// Takes the program from the office server's one. The search elements are resolved to
        /// the registered cash server entities: categories go to the category list, products and
        /// product groups to the product list. The office program holds no value for WithSum.
        /// </summary>
        public void ConvertFrom(Brarovo.Data.IncentiveProgram source, IDeserializationContext cache)
        {
            ReadPersistedEntityFields(source);
            name = LocalizableString.FromLocalizableValue(source.Name);
            Comment = source.Comment;
            RevenueKpiType = source.RevenueKpiType;
            RevenueCalculationType = source.RevenueCalculationType;
            RevenueLevelNames = source.RevenueLevelNames.ToDictionary(pair => pair.Key, pair => pair.Value);
            MainProgram = cache.GetServerEntityForIfNotNull<IncentiveProgram, Brarovo.Data.IncentiveProgram>(source.MainProgram);
            SearchType = source.SearchInfo?.SearchType;
            productCategories.Clear();
            products.Clear();
            if (source.SearchInfo == null)
            {
                return;
            }

            foreach (var element in source.SearchInfo.Elements.OfType<PersistedEntity>())
            {
                var entity = cache.TryGetBaseServerEntityFor<ServerEntity>(element);
                if (entity is ProductCategory category)
                {
                    productCategories.Add(category);
                }
                else if (entity is IProductTreeEntity productTreeEntity)
                {
                    products.Add(productTreeEntity);
                }
            }
        }
    }
}
