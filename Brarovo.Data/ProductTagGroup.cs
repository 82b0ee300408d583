/*
 * A root entity for a group of tags, with a localizable name and a flag for whether several of its
 * tags may be chosen. Nothing here enforces that flag.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Группа видов информации о составе блюда
    /// </summary>
    [RootEntity]
    [DataClass("ProductTagGroup")]
    public class ProductTagGroup : LocalizableNamePersistedEntity
    {
        protected ProductTagGroup()
        {
        }

        public ProductTagGroup(Guid id, LocalizableValue name, bool canSelectMultipleTags) : base(id, name)
        {
            this.canSelectMultipleTags = canSelectMultipleTags;
        }

        /// <summary>
        /// Leaves CanSelectMultipleTags false, the default for bool.
        /// </summary>
        public ProductTagGroup(Guid id, LocalizableValue name) : base(id, name)
        {
        }

        private bool canSelectMultipleTags;

        public bool CanSelectMultipleTags
        {
            get { return canSelectMultipleTags; }
            set { canSelectMultipleTags = value; }
        }
    }
}
