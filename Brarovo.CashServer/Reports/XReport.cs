/*
 * Builds an X or Z cash register report by running the shared XReport Razor template once and
 * keeping the resulting XML root as its markup. One flag set at construction drives the Id, the
 * localized Name and the template model, and Calculate must run before GetMarkup returns anything.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Linq;
using Brarovo.Common;
using Brarovo.Common.Localization;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.Data;
using IxteMex.Api;
using IxteMex.Localization;
using IxteMex.Localization.Resources;
using IxteMex.PrintTemplates.Reports;
using Brarovo.Fiscal2;
using Brarovo.Framework.Common.Helpers;
using Brarovo.Framework.Common.Print.Tags.Xml;
using Brarovo.Framework.Data;
using Fill = Brarovo.Framework.Common.Print.Tags.Xml.Fill;
using Hr = Brarovo.Framework.Common.Print.Tags.Xml.Hr;
using ReportRequirements = Brarovo.CashServer.Services.Data.Reports.ReportRequirements;
using ReportType = Brarovo.CashServer.Services.Data.Reports.ReportType;

namespace Brarovo.CashServer.Reports
{
    internal sealed class XReport : Report
    {
        /// <summary>
        /// Root element from the last Calculate; it is null until then, and each call replaces it.
        /// </summary>
        private XElement markup;
        /// <summary>
        /// Fixed for the object's lifetime, so one instance only ever stands for one of the two
        /// report kinds.
        /// </summary>
        private readonly bool isZReport;

        public XReport(bool isZReport)
        {
            this.isZReport = isZReport;
        }

        public override string Id
        {
            // These fixed IDs tell the Z report apart from the X report; both share one template.
            get { return isZReport ? "Z_REPORT" : "X_REPORT"; }
        }

        public override string Name
        {
            get {return isZReport ? ReportLocalResources.ZReportName : ReportLocalResources.XReportName; }
        }

        public override bool IsIgnoredInSummary { get { return true; } }

        public override void Calculate()
        {
            string template = Templates.XReport;
            // The isZReport flag goes into the template model, which decides what the template
            // outputs.
            var document = RazorRunner.GetDocument(new RazorReportTemplateModel(this, isZReport), template);
            // Only the root element is kept as the report's markup; the wrapping document is not.
            markup = document.Root;
        }

        public override XElement GetMarkup()
        {
            // GetMarkup can only be called after Calculate has produced the markup.
            if (markup == null)
                throw new InvalidOperationException();
            return markup;
        }

        public override ReportRequirements Requirements { get { return ReportRequirements.CurrentSession; } }

        /// <summary>
        /// Type is XReport even when isZReport is true, so only Id, Name and the template model
        /// tell the two kinds apart.
        /// </summary>
        public override ReportType Type { get { return ReportType.XReport; } }
        public override string Category { get { return ReportCategories.CashRegister; } }
    }
}
