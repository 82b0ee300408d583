/*
 * Switchable that adds a single value of type T next to the inherited enabled flag; the
 * constructor passes the flag to the base.
 */
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Mappings;

namespace Brarovo.Data
{
    [DataClass("SimpleSwitchable")]
    public class SimpleSwitchable<T> : Switchable<T> {

        [ForceTypeAttributeInXml]
        private T value;

        protected SimpleSwitchable() {
        }

        public SimpleSwitchable(bool enabled, T value) : base(enabled) {
            this.value = value;
        }

        public T Value {
            get {
                return value;
            }
            set {
                this.value = value;
            }
        }
    }
}
