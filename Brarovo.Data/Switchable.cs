/*
 * Abstract base holding one enabled flag, with constructors only for subclasses such as
 * SimpleSwitchable, which adds a value of type T.
 */
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Versioning;

namespace Brarovo.Data {
    [DataClassAttribute("Switchable")]
    public abstract class Switchable<T> {
        private bool enabled;

        /// <exclude/>
        protected Switchable() {
        } // constructor

        /// <exclude/>
        protected Switchable(bool enabled) {
            // The protected parameterless constructor leaves enabled false, the default for bool.
            this.enabled = enabled;
        } // constructor

        #region Properties

        public bool Enabled {
            get {
                return enabled;
            }
            set {
                enabled = value;
            }
        } // Enabled

        #endregion

    } // Switchable
} // namespace Brarovo.Data
