/*
 * Holds where a label sits: an optional day, a page, and x and y coordinates, all freely settable;
 * QuickLabels uses it as the key of its label map.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("LabelPosition")]
    public class LabelPosition
    {
        private int? day;
        private int page;
        private int x;
        private int y;

        /// <summary>
        /// Leaves day null and page, x and y at zero.
        /// </summary>
        protected LabelPosition()
        {
        }

        /// <summary>
        /// No range checks: negative or zero values are stored as given, and a null day is allowed.
        /// </summary>
        public LabelPosition(int? day, int page, int x, int y)
        {
            this.day  = day;
            this.page = page;
            this.x    = x;
            this.y    = y;
        }

        public int? Day
        {
            get { return day; }
            set { day = value; }
        }
        public int Page
        {
            get { return page; }
            set { page = value; }
        }
        public int X
        {
            get { return x; }
            set { x = value; }
        }
        public int Y
        {
            get { return y; }
            set { y = value; }
        }
    }
}
