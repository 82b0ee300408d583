/*
 * Abstract base holding only an enabled flag. Both constructors are protected, so instances come
 * only through subclasses such as SimpleSwitchable.
 */
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Mappings;

namespace Brarovo.Data
{
    [DataClass("Switchable")]
    public abstract class Switchable<T> {

        private bool enabled;

        protected Switchable() {
        }

        protected Switchable(bool enabled) {
            this.enabled = enabled;
        }

        public bool Enabled {
            get {
                return enabled;
            }
            set {
                enabled = value;
            }
        }
    }
}
