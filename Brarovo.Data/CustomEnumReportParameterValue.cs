/*
 * One option of a custom enum report parameter: a name, a label and an IsDefault flag that starts
 * false.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    [DataClass("CustomEnumReportParameterValue")]
    public partial class CustomEnumReportParameterValue {

        private string name;

        private string label;

        [HasDefaultValue]
        private bool isDefault;

        public CustomEnumReportParameterValue() {
        }

        public CustomEnumReportParameterValue(string name, string label) {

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

        /// <summary>
        /// Set on each value separately; each option holds its own flag independently of the others
        /// in the list.
        /// </summary>
        public bool IsDefault {
            get { return isDefault; }
            set { isDefault = value; }
        }
    }
}
