using System.Collections.Generic;
using Brarovo.CashServer.Mutation.Data;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common.Log;
using System.Linq;
using log4net;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Data
{
    /// <summary>
    /// Настройки формирования сводного отчета смены.
    /// </summary>
    [FrontRootEntity]
    public sealed class SummaryReportSettings : FrontEntity
    {
        /// <summary>
        /// Singleton instance.
        /// </summary>
        public static SummaryReportSettings Instance
        {
            // The lock makes concurrent first access create and save only one settings instance.
            get
            {
                lock (sync)
                {
                    var settings = ServiceFactory.Instance.FrontEntities.TryGetSingleton<SummaryReportSettings>();
                    if (settings == null)
                    {
                        // When nothing is stored yet, a new instance gets a fresh id and is saved
                        // immediately, so later calls find it.
                        settings = new SummaryReportSettings(System.Guid.NewGuid());
                        settings.Save();
                    }
                    return settings;
                }
            }
        }

        /// <summary>
        /// Список элементов.
        /// </summary>
        List<SummaryReportItem> items = new List<SummaryReportItem>();

        ///<summary>
        /// конструктор для singleton'a
        /// </summary>
        private SummaryReportSettings()
        { }

        ///<summary>
        /// конструктор из GUID
        ///</summary>
        private SummaryReportSettings(System.Guid id)
            : base(id)
        { }

        /// <summary>
        /// Список отчетов, которые нужно включить в сводный отчет.
        /// </summary>
        public IEnumerable<IReport> IncludedReports
        {
            get
            {
                // Only the flags are read from the stored items; the report list itself always
                // comes from the live report service.
                var includedItems = items.Where(item => item.IsIncluded).ToList();
                // A stored item whose report no longer exists, or is now ignored in summaries, is
                // silently dropped from the result.
                return Services.Reports.GetReports(false)
                    .Where(report => !report.IsIgnoredInSummary)
                    .Where(report => includedItems.Any(item => item.ReportId == report.Id))
                    .OrderBy(report => report.Category)
                    .ThenBy(report => report.Name);
            }
        }

        /// <summary>
        /// Обновление элементов.
        /// </summary>
        public void Update()
        {
            lock (sync)
            {
                // The included ids are captured before the item list is replaced, so the user's
                // choices survive the rebuild.
                var includedItems = items.Where(item => item.IsIncluded).ToList();
                // The list is rebuilt from the current reports: new reports start excluded, and
                // removed ones disappear. For example, with stored A (included) and B (excluded),
                // and current reports A and C, the result is A (included) and C (excluded).
                items = Services.Reports.GetReports(false)
                    .Where(report => !report.IsIgnoredInSummary)
                    .Select(report => new SummaryReportItem {
                        ReportId = report.Id,
                        Name = report.Name,
                        Category = report.Category,
                        IsIncluded = includedItems.Any(item => item.ReportId == report.Id)
                    })
                    .OrderBy(item => item.Category)
                    .ThenBy(item => item.Name)
                    .ToList();
                // Saving happens inside the lock so the write matches the list just built.
                this.Save();
            }
        }

        /// <inheritdoc/>
        public override bool FancyFormat
        {
            get { return true; }
        }

        /// <summary>
        /// Shared by the singleton accessor and Update, so both serialize on the same object.
        /// </summary>
        private static readonly object sync = new object();
    }

    /// <summary>
    /// Элемент сводного отчета.
    /// </summary>
    public sealed class SummaryReportItem
    {
        /// <summary>
        /// Id отчета.
        /// </summary>
        string reportId;
        /// <summary>
        /// Название отчета.
        /// </summary>
        string name;
        /// <summary>
        /// Категория отчета.
        /// </summary>
        string category;
        /// <summary>
        /// Нужно ли включить в сводный отчет.
        /// </summary>
        bool isIncluded;

        /// <summary>
        /// Id отчета.
        /// </summary>
        public string ReportId
        {
            get { return reportId; }
            set { reportId = value; }
        }

        /// <summary>
        /// Название отчета.
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Категория отчета.
        /// </summary>
        public string Category
        {
            get { return category; }
            set { category = value; }
        }

        /// <summary>
        /// Нужно ли включить в сводный отчет.
        /// </summary>
        public bool IsIncluded
        {
            get { return isIncluded; }
            set { isIncluded = value; }
        }

    }
}
