/*
 * Holds three independent flags marking whether a user is a supplier, a client or an employee. Any
 * combination can be stored, including all three or none.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("UserMask")]
    public class UserMask
    {
        private bool supplier;

        private bool client;

        private bool employee;

        /// <summary>
        /// Protected, and all three flags start false when it is used.
        /// </summary>
        protected UserMask()
        {
        }

        
        public UserMask(bool supplier, bool client, bool employee)
        {
            this.supplier = supplier;
            this.client = client;
            this.employee = employee;
        }

        public bool Supplier {
            get { return supplier; }
            set { supplier = value; }
        }

        public bool Client {
            get { return client; }
            set { client = value; }
        }

        public bool Employee {
            get { return employee; }
            set { employee = value; }
        }
    }
}
