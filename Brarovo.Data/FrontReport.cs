/*
 * Holds a report definition as a root entity whose id and localizable name come from
 * LocalizableNamePersistedEntity, plus a category name, type, source, requirements, a template
 * string, parameter pages, an engine version number and a PrintOnCafeSessionClose flag. Parameters
 * are grouped into ReportParametersPage objects, each holding a list of ReportParameter subclasses
 * such as NumberReportParameter or CustomEnumReportParameter. The class only stores these values
 * and does no validation or rendering itself.
 */
using System;

using Brarovo.Framework.Data;

namespace Brarovo.Data {

    [RootEntity]
    [DataClass("FrontReport")]
    public partial class FrontReport : LocalizableNamePersistedEntity {

        private LocalizableValue categoryName;

        [HasDefaultValue]
        private bool printOnCafeSessionClose;

        private ReportType reportType;

        private ReportSource reportSource;

        private ReportRequirements reportRequirements;

        private string template;

        /// <summary>
        /// Null until assigned, because no constructor creates this list.
        /// </summary>
        private System.Collections.Generic.List<ReportParametersPage> pages;

        /// <summary>
        /// Defaults to 0 when not supplied; no constructor sets it.
        /// </summary>
        [HasDefaultValue]
        private int engineVersion;

        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public FrontReport() { /* for RPC */ }
        
        public FrontReport(System.Guid id, LocalizableValue name, LocalizableValue categoryName,
                ReportType reportType, ReportSource reportSource, ReportRequirements reportRequirements,
                string template) : base(id, name) {

            this.categoryName = categoryName;
            this.reportType = reportType;
            this.reportSource = reportSource;
            this.reportRequirements = reportRequirements;
            this.template = template;
        }

        /// <summary>
        /// Sets only the id and name, leaving category, type, source, requirements, template and
        /// pages null and the flag and engine version at their defaults.
        /// </summary>
        public FrontReport(System.Guid id, LocalizableValue name) : base(id, name) {
        }

        public LocalizableValue CategoryName {
            get { return categoryName; }
            set { categoryName = value; }
        }

        public bool PrintOnCafeSessionClose {
            get { return printOnCafeSessionClose; }
            set { printOnCafeSessionClose = value; }
        }

        public ReportType ReportType {
            get { return reportType; }
            set { reportType = value; }
        }

        public ReportSource ReportSource {
            get { return reportSource; }
            set { reportSource = value; }
        }

        public ReportRequirements ReportRequirements {
            get { return reportRequirements; }
            set { reportRequirements = value; }
        }

        public string Template {
            get { return template; }
            set { template = value; }
        }

        public System.Collections.Generic.List<ReportParametersPage> Pages {
            get { return pages; }
            set { pages = value; }
        }

        public int EngineVersion {
            get { return engineVersion; }
            set { engineVersion = value; }
        }
    }
}
