/*
 * Persisted root entity for a named group with departments, representative suppliers, one
 * representative user and two flags. The constructors set only the id and, optionally, the name;
 * both collections stay null until a setter assigns them.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("ConnectionGroup"), RootEntity]
    public class ConnectionGroup : PersistedEntity
    {
        private string name;
        private HashSet<DepartmentEntity> departments;
        private HashSet<User> representativeSuppliers;
        private User representativeUser;
        [HasDefaultValue]
        private bool outer;
        /// <summary>
        /// Initialized to true, so a new group counts as registered, while outer starts false.
        /// </summary>
        [HasDefaultValue]
        private bool registered = true;

        /// <summary>
        /// The JetBrains attribute tells annotation-aware tools that this constructor is used
        /// without a visible call, so they do not report it as unused.
        /// </summary>
        [UsedImplicitly]
        protected ConnectionGroup()
        {
        }

        public ConnectionGroup(Guid id, string name)
            : base(id)
        {
            this.name = name;
        }

        public ConnectionGroup(Guid id)
            : base(id)
        {
        }

        public string Name
        {
            get => name;
            set => name = value;
        }

        /// <summary>
        /// Returns and replaces the same set instance; nothing here copies it.
        /// </summary>
        public HashSet<DepartmentEntity> Departments
        {
            get => departments;
            set => departments = value;
        }

        public HashSet<User> RepresentativeSuppliers
        {
            get => representativeSuppliers;
            set => representativeSuppliers = value;
        }

        public User RepresentativeUser
        {
            get => representativeUser;
            set => representativeUser = value;
        }

        public bool Outer
        {
            get => outer;
            set => outer = value;
        }

        public bool Registered
        {
            get => registered;
            set => registered = value;
        }
    }
}
