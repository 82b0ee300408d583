/*
 * Adds one value of type T to the enabled flag inherited from Switchable, so a single object
 * carries both the flag and the value it applies to.
 */
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Versioning;

namespace Brarovo.Data
{
    [DataClassAttribute("SimpleSwitchable")]
    public class SimpleSwitchable<T> : Switchable<T>
    {
        [ForceTypeAttributeInXml]
        private T value;

        /// <exclude/>
        protected SimpleSwitchable()
        {
        } // constructor

        /// <exclude/>
        public SimpleSwitchable(bool enabled, T value)
            : base(enabled)
        {
            // The base constructor stores the enabled flag before this constructor body stores the
            // value.
            this.value = value;
        } // constructor

        #region Properties

        public T Value
        {
            get
            {
                return value;
            }
            set
            {
                this.value = value;
            }
        } // Value

        #endregion

    } // SimpleSwitchable
} // namespace Brarovo.Data
