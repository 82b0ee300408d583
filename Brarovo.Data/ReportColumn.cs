/*
 * Display and layout settings for one report column, added on top of the id, name and type held by
 * DataSetColumn. They cover visibility, resize, move and sort permissions, alignment, a code, auto
 * width, sort order and index, header display, a group index and three summary flags. The full
 * constructor sets the first group of settings; the group index and summary flags keep their field
 * defaults. The Guid-only constructor leaves every setting at its default.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("ReportColumn")]
    public class ReportColumn : DataSetColumn
    {
        private bool displayable;
        private bool resizable;
        private bool moveable;
        private bool sortable;
        private TextAligment aligment;
        private string code;
        private bool autoWidth;
        private ReportColumnOrder sortOrder;
        private int sortIndex;
        private bool showHeader;
        /// <summary>
        /// Neither constructor sets this, so it stays false until the property is assigned; the
        /// same holds for the two flags below.
        /// </summary>
        [HasDefaultValue]
        private bool showTotalSum;
        [HasDefaultValue]
        private bool showGroupSum;
        [HasDefaultValue]
        private bool summaryCustom;
        /// <summary>
        /// Starts at -1, and neither constructor changes it, so a newly built column reports -1
        /// until GroupIndex is set.
        /// </summary>
        [HasDefaultValue]
        private int groupIndex = -1;

        protected ReportColumn() { }

        public ReportColumn(Guid id, string name, ColumnType type, bool displayable, bool resizable, bool moveable, bool sortable, TextAligment aligment, string code, bool autoWidth, ReportColumnOrder sortOrder, int sortIndex, bool showHeader)
            : base(id, name, type)
        {
            this.displayable = displayable;
            this.resizable = resizable;
            this.moveable = moveable;
            this.sortable = sortable;
            this.aligment = aligment;
            this.code = code;
            this.autoWidth = autoWidth;
            this.sortOrder = sortOrder;
            this.sortIndex = sortIndex;
            this.showHeader = showHeader;
        }

        /// <summary>
        /// Leaves the booleans false, code null, sortIndex 0 and groupIndex -1; sortOrder and
        /// aligment hold their types' defaults.
        /// </summary>
        public ReportColumn(Guid id)
            : base(id)
        { }

        public bool Displayable
        {
            get { return displayable; }
            set { displayable = value; }
        }

        public bool Resizable
        {
            get { return resizable; }
            set { resizable = value; }
        }

        public bool Moveable
        {
            get { return moveable; }
            set { moveable = value; }
        }

        public bool Sortable
        {
            get { return sortable; }
            set { sortable = value; }
        }

        public TextAligment Aligment
        {
            get { return aligment; }
            set { aligment = value; }
        }

        public string Code
        {
            get { return code; }
            set { code = value; }
        }

        public bool AutoWidth
        {
            get { return autoWidth; }
            set { autoWidth = value; }
        }

        public ReportColumnOrder SortOrder
        {
            get { return sortOrder; }
            set { sortOrder = value; }
        }

        /// <summary>
        /// Has no range check, so any int, including a negative one, is stored.
        /// </summary>
        public int SortIndex
        {
            get { return sortIndex; }
            set { sortIndex = value; }
        }

        public int GroupIndex
        {
            get { return groupIndex; }
            set { groupIndex = value; }
        }

        public bool ShowHeader
        {
            get { return showHeader; }
            set { showHeader = value; }
        }

        public bool ShowTotalSum
        {
            get { return showTotalSum; }
            set { showTotalSum = value; }
        }

        public bool ShowGroupSum
        {
            get { return showGroupSum; }
            set { showGroupSum = value; }
        }

        public bool SummaryCustom
        {
            get { return summaryCustom; }
            set { summaryCustom = value; }
        }
    }
}
