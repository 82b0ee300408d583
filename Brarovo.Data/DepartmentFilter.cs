using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;
using Brarovo.Framework.Serialization;

namespace Brarovo.Data
{
    /// <summary>
    /// Фильтр подразделений.
    /// </summary>
    [DataClass("DepartmentFilter")]
    public class DepartmentFilter
    {
        /// <summary>
        /// Readonly and never null; membership uses the entities' own equality, so adding the same
        /// department twice keeps one entry.
        /// </summary>
        [NotNullField, HasDefaultValue]
        private readonly HashSet<DepartmentEntity> departments = new HashSet<DepartmentEntity>();

        public HashSet<DepartmentEntity> Departments { get { return departments; } }

        /// <summary>
        /// With false the filter selects only the listed departments; with true, all departments
        /// except them.
        /// </summary>
        private bool excluding;

        /// <summary>
        /// Если установлено <c>true</c>, то будут выбраны все точки, кроме тех, что входят в <see cref="Departments"/>
        /// </summary>
        public bool Excluding { get { return excluding; } set { excluding = value;  } }

        /// <summary>
        /// Leaves Excluding false, so an empty filter built this way selects nothing.
        /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public DepartmentFilter()
        {
        }

        /// <summary>
        /// The department set always starts empty; callers add entries through Departments.
        /// </summary>
        public DepartmentFilter(bool excluding)
        {
            this.excluding = excluding;
        }

    }
}
