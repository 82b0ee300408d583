/*
 * Groups report parameters into one named page with a prompt, holding them as a list of
 * ReportParameter so that any subclass can sit on the same page; FrontReport keeps a list of these
 * pages.
 */
using System;

using Brarovo.Framework.Data;

namespace Brarovo.Data {

    [DataClass("ReportParametersPage")]
    public partial class ReportParametersPage {

        private string name;

        private string prompt;

        /// <summary>
        /// Neither constructor creates this list, so Parameters is null until one is assigned.
        /// </summary>
        private System.Collections.Generic.List<ReportParameter> parameters;

        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public ReportParametersPage() { /* for RPC */ }

        public ReportParametersPage(string name, string prompt) {

            this.name = name;
            this.prompt = prompt;
        }

        public string Name {
            get { return name; }
            set { name = value; }
        }

        public string Prompt {
            get { return prompt; }
            set { prompt = value; }
        }

        public System.Collections.Generic.List<ReportParameter> Parameters {
            get { return parameters; }
            set { parameters = value; }
        }
    }
}
