/*
 * Builds a read-only index of product labels placed on pages and grid cells, keyed first by day of
 * week and then by page. LabelsInfo splits the incoming position-to-product map by day.
 * DayLabelsInfo groups each day's entries by page into Label objects, and each Label keeps a
 * column, a row and a product identifier. Lookups for a missing day or page return an empty result
 * rather than null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Common;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Attributes.JetBrains;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
    [CashServerDataClass]
    internal sealed class LabelsInfo : ILabelsInfo
    {
        private readonly Dictionary<DayOfWeek, DayLabelsInfo> labelsByDay;


        public LabelsInfo()
        {
            labelsByDay = new Dictionary<DayOfWeek, DayLabelsInfo>();
        }

        internal LabelsInfo(Dictionary<LabelPosition, Guid> labelPositions, bool dependsOnWeekDay)
        {
            // если порядок или состав страниц зависит от дня недели, то раскладываем-кладём их ко дню, иначе - везде
            if (dependsOnWeekDay)
            {
                // Only positions with a day set are used in this branch; positions without a day
                // are dropped. Days absent from the input get no entry, so the indexer falls back
                // to an empty day for them.
                labelsByDay = labelPositions
                    .Where(kvp => kvp.Key.Day.HasValue)
                    .GroupBy(kvp => DateTimeUtils.GetDayOfWeek(kvp.Key.Day.Value))
                    .ToDictionary(
                         group => group.Key,
                         group => new DayLabelsInfo(group)
                    );
            }
            else
            {
                // In the other branch only positions without a day are kept. The single
                // DayLabelsInfo built from them is shared by all seven days.
                var commonLabelPositions = labelPositions
                    .Where(kvp => !kvp.Key.Day.HasValue);
                DayLabelsInfo dayLabelsInfo = new DayLabelsInfo(commonLabelPositions);
                labelsByDay = new Dictionary<DayOfWeek, DayLabelsInfo>();
                // раскладываем по всем дням недели
                foreach(DayOfWeek day in Enum.GetValues(typeof(DayOfWeek)))
                {
                    labelsByDay[day] = dayLabelsInfo;
                }
            }
        }

        [NotNull]
        public IDayLabelsInfo this[DayOfWeek day]
        {
            get
            {
                DayLabelsInfo info;
                // Unknown days get one shared empty DayLabelsInfo. It is created on first use and
                // kept in a static field, so the result is never null.
                return labelsByDay.TryGetValue(day, out info)
                    ? info
                    : dummy ?? (dummy = new DayLabelsInfo());
            }
        }

        private static DayLabelsInfo dummy;
    }

    [CashServerDataClass]
    internal sealed class DayLabelsInfo : IDayLabelsInfo
    {
        public DayLabelsInfo()
        {
            labelsByPageIndex = new Dictionary<int, List<Label>>();
        }

        internal DayLabelsInfo([NotNull] IEnumerable<KeyValuePair<LabelPosition, Guid>> labelPositions)
        {
            if (labelPositions == null)
            {
                throw new ArgumentNullException(nameof(labelPositions));
            }

            // Entries are grouped by page number and keep their input order within each page. Each
            // entry becomes a Label that takes the position's X as its column and Y as its row.
            labelsByPageIndex = labelPositions
                .GroupBy(kvp => kvp.Key.Page)
                .ToDictionary(
                     group => group.Key,
                     group => group.Select(kvp => new Label(kvp.Key, kvp.Value)).ToList()
                                  );
        }

        [NotNull]
        public IReadOnlyCollection<ILabel> this[int pageIndex]
        {
            get
            {
                // A negative page index throws. A non-negative index with no labels returns an
                // empty array instead of null.
                if (pageIndex < 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(pageIndex), pageIndex, "pageIndex must be nonegative");
                }
                List<Label> labels;
                return labelsByPageIndex.TryGetValue(pageIndex, out labels)
                    ? labels
                    : Array.Empty<ILabel>();
            }
        }

        private readonly Dictionary<int, List<Label>> labelsByPageIndex;
    }

    [CashServerDataClass]
    internal sealed class Label : ILabel
    {
        public Label()
        {
        }

        internal Label(LabelPosition labelPosition, Guid productId)
        {
            // A null position throws. The product identifier is stored as given, including
            // Guid.Empty.
            if (labelPosition == null)
            {
                throw new ArgumentNullException(nameof(labelPosition));
            }

            columnIndex = labelPosition.X;
            rowIndex = labelPosition.Y;
            this.productId = productId;
        }

        public int ColumnIndex
        {
            get
            {
                return columnIndex;
            }
        }

        public int RowIndex
        {
            get
            {
                return rowIndex;
            }
        }
        
        public Guid ProductId
        {
            get
            {
                return productId;
            }
        }


        private readonly int columnIndex;

        private readonly int rowIndex;

        private readonly Guid productId = Guid.Empty;
    }
}
