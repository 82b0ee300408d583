/*
 * A named root entity with no fields of its own; CustomCategoryValue instances refer to it as
 * their list.
 */
using System;

namespace Brarovo.Data
{
    [Brarovo.Framework.Data.RootEntityAttribute()]
    [Brarovo.Framework.Data.DataClassAttribute("CustomCategoryList")]
    public class CustomCategoryList : LocalizableNamePersistedEntity
    {
        protected CustomCategoryList(){}

        public CustomCategoryList(System.Guid id, LocalizableValue name)
            : base(id, name)
        {
        }
    }
}
