/*
 * A named root entity carrying a single boolean Def flag; the two-argument constructor leaves it
 * false.
 */
using System;

namespace Brarovo.Data
{
    [Brarovo.Framework.Data.RootEntityAttribute()]
    [Brarovo.Framework.Data.DataClassAttribute("CookingType")]
    public class CookingType : LocalizableNamePersistedEntity
    {
        /// <summary>
        /// Each instance holds its own flag, and nothing in this class stops several instances from
        /// having it set at once.
        /// </summary>
        private bool def;

        protected CookingType()
        {
        }

        public CookingType(System.Guid id, LocalizableValue name, bool def)
            : base(id, name)
        {
            this.def = def;
        }

        public CookingType(System.Guid id, LocalizableValue name)
            : base(id, name)
        {
        }

        public bool Def
        {
            get
            {
                return def;
            }
            set
            {
                def = value;
            }
        }
    }
}
