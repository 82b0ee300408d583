/*
 * Immutable name and value pair used to export and import persistent report setting values; both
 * parts must be non-null.
 */
namespace Brarovo.CashServer.Services.Data.ReportSettings.CustomReports {
    using System;

    public sealed class NameValuePair {
        public string Name {
            get { return name; }
        }

        public object Value {
            get { return value; }
        }

        private NameValuePair() {
        }

        public NameValuePair(string name, object value) {
            if(name == null) throw new ArgumentNullException("name");
            // A null value is rejected, so a property exporting null cannot be stored this way.
            if(value == null) throw new ArgumentNullException("value");
            this.name = name;
            this.value = value;
        }

        private readonly string name;

        private readonly object value;
    }
}
