/*
 * A named value that belongs to one CustomCategoryList, which the CategoryList setter requires to
 * be non-null.
 */
using System;

namespace Brarovo.Data
{
    [Brarovo.Framework.Data.RootEntityAttribute()]
    [Brarovo.Framework.Data.DataClassAttribute("CustomCategoryValue")]
    public class CustomCategoryValue : LocalizableNamePersistedEntity
    {
        /// <summary>
        /// Link to the owning list. The public constructor stores its argument without the setter's
        /// null check, and the protected constructor leaves it null.
        /// </summary>
        [Brarovo.Framework.Data.NotNullFieldAttribute]
        private CustomCategoryList categoryList;

        protected CustomCategoryValue()
        {
        }

        public CustomCategoryValue(System.Guid id, LocalizableValue name, CustomCategoryList categoryList)
            : base(id, name)
        {
            this.categoryList = categoryList;
        }

        public CustomCategoryList CategoryList
        {
            get
            {
                return categoryList;
            }
            set
            {
            	if (value == null) throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                categoryList = value;
            }
        }
    }
}
