/*
 * Lets callers enumerate a report's pages and a page's parameters without null checks,
 * substituting empty sequences for null collections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Data;

namespace Brarovo.Common.Extensions
{
    public static class FrontReportExtensions
    {
        public static IEnumerable<ReportParametersPage> GetPagesNullSafe(this FrontReport report)
        {
            // Only the collection may be null; a null report itself is an error.
            if (report == null)
            {
                throw new ArgumentNullException(nameof(report));
            }

            var result = report.Pages;
            return result ?? Enumerable.Empty<ReportParametersPage>();
        }

        public static IEnumerable<ReportParameter> GetParametersNullSafe(this ReportParametersPage page)
        {
            if (page == null)
            {
                throw new ArgumentNullException(nameof(page));
            }

            IEnumerable<ReportParameter> result = page.Parameters;
            return result ?? Enumerable.Empty<ReportParameter>();
        }
    }
}
