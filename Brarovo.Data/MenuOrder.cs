/*
 * Pairs a MenuOrderType (CHANGED, ADDED or DELETED) with the DepartmentEntity it applies to. The
 * public constructor sets both, both can be replaced later, and neither setter checks for null.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("MenuOrder")]
    public class MenuOrder
    {
        protected MenuOrder()
        {
        }

        public MenuOrder(MenuOrderType type, DepartmentEntity department)
        {
            this.type = type;
            this.department = department;
        }

        private MenuOrderType type;
        public MenuOrderType Type
        {
            get { return this.type; }
            set { this.type = value; }
        }

        private DepartmentEntity department;
        public DepartmentEntity Department
        {
            get { return this.department; }
            set { this.department = value; }
        }
    }
}
