/*
 * Holds a group of alcohol classes: an id and localizable name from the base class, an alcohol
 * type, and three nullable franchise ids. Only the type can be given at construction, and the ids
 * are assigned through properties. No setter here checks its value.
 */
using System;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("AlcoholClassGroup"), RootEntity]
    public class AlcoholClassGroup : LocalizableNamePersistedEntity
    {
        #region Constructors

        protected AlcoholClassGroup()
        {
        }

        public AlcoholClassGroup(Guid id, LocalizableValue name, AlcoholType type) : base(id, name) {
            this.type = type;
        }

        /// <summary>
        /// Leaves Type at the default value of AlcoholType.
        /// </summary>
        public AlcoholClassGroup(Guid id, LocalizableValue name) : base(id, name) {
        }

        #endregion

        #region Properties

        private AlcoholType type;

        public AlcoholType Type
        {
            get { return type; }
            set { type = value; }
        }

        private Guid? franchiseUniqueId;

        public Guid? FranchiseUniqueId
        {
            get { return franchiseUniqueId; }
            set { franchiseUniqueId = value; }
        }

        /// <summary>
        /// Obsolete, so reading or writing it raises a compiler warning.
        /// </summary>
        [Obsolete("Deprecated in Java code")]
        private Guid? franchiseOriginalId;

        [Obsolete("Deprecated in Java code")]
        public Guid? FranchiseOriginalId
        {
            get { return franchiseOriginalId; }
            set { franchiseOriginalId = value; }
        }

        private Guid? franchiseMasterId;

        public Guid? FranchiseMasterId
        {
            get { return franchiseMasterId; }
            set { franchiseMasterId = value; }
        }
        #endregion
    }
}
