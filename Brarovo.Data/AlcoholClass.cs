/*
 * Holds an alcohol class record: an id and localizable name handled by the base class, a code, an
 * optional description and group, and three nullable franchise ids. The two public constructors
 * differ only in whether the group is supplied. The description and the franchise ids are set
 * through properties after construction. The code field starts as an empty string, and the Code
 * setter refuses null.
 */
using System;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("AlcoholClass"), RootEntity]
    public class AlcoholClass : LocalizableNamePersistedEntity
    {
        #region Constructors
        
        /// <summary>
        /// Protected, so code outside this class and its subclasses must supply an id and name.
        /// Field initializers still run, so Code starts as an empty string here.
        /// </summary>
        protected AlcoholClass()
        {
        }

        public AlcoholClass(Guid id, LocalizableValue name, String code, AlcoholClassGroup alcoholClassGroup) : base(id, name)
        {
            this.code = code;
            this.alcoholClassGroup = alcoholClassGroup;
        }

        /// <summary>
        /// Leaves AlcoholClassGroup null; assign it through the property if a group is needed
        /// later.
        /// </summary>
        public AlcoholClass(Guid id, LocalizableValue name, String code) : base(id, name)
        {
            this.code = code;
        }
        #endregion

        #region Properties

        [NotNullField, HasDefaultValue]
        private string code = "";

        public String Code
        {
            get { return code; }
            set
            {
                // Throws ArgumentNullException instead of storing null, which matches the
                // NotNullField mark on the field. An empty string is accepted.
                if (value == null) throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                code = value;
            }
        }

        private String description;

        public String Description
        {
            get { return description; }
            set { description = value; }
        }


        private AlcoholClassGroup alcoholClassGroup;

        public AlcoholClassGroup AlcoholClassGroup
        {
            get { return alcoholClassGroup; }
            set { alcoholClassGroup = value; }
        }

        private Guid? franchiseUniqueId;

        public Guid? FranchiseUniqueId
        {
            get { return franchiseUniqueId; }
            set { franchiseUniqueId = value; }
        }

        /// <summary>
        /// Marked Obsolete, so any use compiles with a warning. It is still stored and exposed the
        /// same way as the other franchise ids.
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
