/*
 * Persisted root entity with a localizable name, an optional text code and an owned list of
 * product groups.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [RootEntity]
    [DataClass("Conception")]
    public class Conception : LocalizableNamePersistedEntity
    {
        private string code;
        /// <summary>
        /// The list is created with the object and exposed only through a getter, so callers add or
        /// remove groups in place and the reference is never null.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private readonly List<ProductGroup> productGroups = new List<ProductGroup>();

        protected Conception()
        {

        }

        public Conception(
            Guid id,
            LocalizableValue name,
            string code
        ) : base(id, name)
        {
            this.code = code;
        }

        /// <summary>
        /// Leaves Code null; it can be assigned later through the property.
        /// </summary>
        public Conception(
            Guid id,
            LocalizableValue name
        ) : base(id, name)
        {
        }

        public string Code
        {
            get { return code; }
            set { code = value; }
        }

        public List<ProductGroup> ProductGroups
        {
            get { return productGroups; }
        }
    }
}
