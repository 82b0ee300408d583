/*
 * Pairs a department marked as required with an optional JurPerson. The public constructor takes
 * only the department, so JurPerson starts null until it is set.
 */
using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("JurPersonDepartmentPair"), PublicAPI]
    public class JurPersonDepartmentPair
    {
        private JurPerson jurPerson;

        /// <summary>
        /// The constructor stores its argument without a null check; only the Department setter
        /// throws ArgumentNullException on null.
        /// </summary>
        [NotNullField]
        private DepartmentEntity department;

        /// <summary>
        /// Protected, and it leaves the department null until it is assigned.
        /// </summary>
        protected JurPersonDepartmentPair()
        {
        }

        public JurPersonDepartmentPair(DepartmentEntity department)
        {
            this.department = department;
        }

        public JurPerson JurPerson
        {
            get => this.jurPerson;
            set => this.jurPerson = value;
        }

        public DepartmentEntity Department
        {
            get => this.department;
            set => this.department = value ?? throw new ArgumentNullException(
                                         nameof(value),
                                         "Unable to assign null to property marked as NotNull");
        }
    }
}
