/*
 * Stores a persisted layout of quick labels for a department and an optional section: a map from
 * LabelPosition to an id, page names, a list of group ids, and flags for week-day dependence and
 * search. The three collections are created once, are never null, and are only changed in place
 * through their getters, as none of them has a setter.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [RootEntity]
    [DataClass("QuickLabels")]
    public class QuickLabels : PersistedEntity
    {
        [HasDefaultValue] private bool isDependsOnWeekDay;
        [NotNullField, HasDefaultValue] private readonly List<Guid> groupsInPages = new List<Guid>();
        private bool showSearch;
        [NotNullField] private DepartmentEntity department;
        private RestaurantSection section;
        /// <summary>
        /// LabelPosition defines no equality of its own, so keys match by reference: a lookup needs
        /// the same LabelPosition instance that was stored, not a new one with equal day, page, x
        /// and y.
        /// </summary>
        [NotNullField, HasDefaultValue] private readonly Dictionary<LabelPosition, Guid> labels = new Dictionary<LabelPosition, Guid>();
        [NotNullField, HasDefaultValue] private readonly List<string> pageNames = new List<string>();
        private DateTime? lastChanged;

        public bool IsDependsOnWeekDay
        {
            get { return isDependsOnWeekDay; }
            set { isDependsOnWeekDay = value; }
        }
        public List<Guid>         GroupsInPages
        {
            get { return groupsInPages; }
        }

        protected QuickLabels()
        {
        }

        /// <summary>
        /// Both constructors leave the collections empty and isDependsOnWeekDay false.
        /// </summary>
        public QuickLabels(Guid id, bool showSearch, DepartmentEntity department, RestaurantSection section, DateTime? lastChanged) : base(id)
        {
            this.showSearch = showSearch;
            this.department = department;
            this.section    = section;
            this.lastChanged = lastChanged;
        }

        /// <summary>
        /// Leaves section and lastChanged null and showSearch false.
        /// </summary>
        public QuickLabels(Guid id, DepartmentEntity department) : base(id)
        {
            this.department = department;
        }

        public bool            ShowSearch
        {
            get { return showSearch; }
            set { showSearch = value; }
        }
        public DepartmentEntity Department
        {
            get { return department; }
            set
            {
                // Rejects null, so through this property department can only be replaced by
                // another department, never cleared.
                if (value == null)
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");

                department = value;
            }
        }
        public RestaurantSection Section
        {
            get { return section; }
            set { section = value; }
        }
        public Dictionary<LabelPosition, Guid> Labels
        {
            get { return labels; }
        }
        public List<string>    PageNames
        {
            get { return pageNames; }
        }

        public DateTime? LastChanged
        {
            get { return lastChanged; }
            set { lastChanged = value; }
        }
    }
}
