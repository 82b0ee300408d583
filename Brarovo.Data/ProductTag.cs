/*
 * A root entity for one tag describing an ingredient, with a localizable name and a required
 * ProductTagGroup. The group's CanSelectMultipleTags flag is stored on the group and not checked
 * here.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Специфическая информация об ингредиенте из номенклатуры чего-либо
    /// </summary>
    [RootEntity]
    [DataClass("ProductTag")]
    public class ProductTag : LocalizableNamePersistedEntity
    {
        protected ProductTag()
        {
        }

        public ProductTag(Guid id, LocalizableValue name, ProductTagGroup productTagGroup) : base(id, name)
        {
            this.productTagGroup = productTagGroup;
        }
        
        [NotNullField]
        private ProductTagGroup productTagGroup;

        public ProductTagGroup ProductTagGroup
        {
            get { return productTagGroup; }
            // Refuses null with ArgumentNullException, so through this setter a tag can move to
            // another group but never lose its group.
            set
            {
                if (ReferenceEquals(null, value))
                {
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                productTagGroup = value;
            }
        }
    }
}
