/*
 * Shared base of the Boolean, number, date-time period, counteragent and custom enum report
 * parameters, holding a name, a label and a Persistent flag that starts false; subclasses add
 * their own defaults and limits.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    [DataClass("ReportParameter")]
    public abstract partial class ReportParameter {

        private string name;

        private string label;

        [HasDefaultValue]
        private bool persistent;

        /// <summary>
        /// Public, but because the class is abstract it can be reached only from subclass
        /// constructors.
        /// </summary>
        public ReportParameter() {
        }

        protected ReportParameter(string name, string label) {

            this.name = name;
            this.label = label;
        }

        public string Name {
            get { return name; }
            set { name = value; }
        }

        public string Label {
            get { return label; }
            set { label = value; }
        }

        public bool Persistent {
            get { return persistent; }
            set { persistent = value; }
        }
    }
}
