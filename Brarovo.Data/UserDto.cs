using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// A user (courier, operator, waiter or counteragent) named in a delivery order by id and name.
    /// </summary>
    [DataClass("UserDto")]
    public class UserDto
    {
        private Guid id;

        [NotNullField]
        [HasDefaultValue]
        private string name = "";

        /// <summary> Этот конструктор существует только для нужд RPC-инфраструктуры. </summary>
        protected UserDto()
        {
        }

        public UserDto(Guid id)
        {
            this.id = id;
        }

        public Guid Id
        {
            get { return id; }
            set { id = value; }
        }

        public string Name
        {
            get { return name; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                name = value;
            }
        }
    }
}
