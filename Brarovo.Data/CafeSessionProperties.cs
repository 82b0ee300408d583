/*
 * Stores a session's group, nullable id and number behind settable properties, as an
 * implementation of ICafeSession.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("CafeSessionProperties")]
    public class CafeSessionProperties : ICafeSession
    {
        private Group group;
        private Guid? id;
        /// <summary>
        /// Although it is an int?, the initializer makes Number start at 0 under both constructors;
        /// it becomes null only after an explicit assignment.
        /// </summary>
        [HasDefaultValue]
        private int? number = 0;

        protected CafeSessionProperties()
        {
        }

        public CafeSessionProperties(Group group, Guid? id)
        {
            this.group = group;
            this.id = id;
        }

        public Group Group
        {
            get { return group; }
            set { group = value; }
        }

        public Guid? Id
        {
            get { return id; }
            set { id = value; }
        }

        public int? Number
        {
            get { return number; }
            set { number = value; }
        }
    }
}
