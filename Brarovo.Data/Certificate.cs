/*
 * A named root entity describing a certificate with a boolean flag, a date, a number and a name
 * string. The id and the localizable name go to the base class; the other four values live here.
 */
using System;

namespace Brarovo.Data
{
    [Brarovo.Framework.Data.RootEntityAttribute()]
    [Brarovo.Framework.Data.DataClassAttribute("Certificate")]
    public class Certificate : LocalizableNamePersistedEntity
    {
        /// <summary>
        /// Defaults to false. No constructor sets it, so only the Type setter changes it.
        /// </summary>
        [Brarovo.Framework.Data.HasDefaultValueAttribute]
        private bool type;

        private System.Nullable<System.DateTime> date;

        private string number;

        private string vetName;

        protected Certificate()
        {
        }

        /// <summary>
        /// Sets number and vetName but not type or date, which stay false and null.
        /// </summary>
        public Certificate(System.Guid id, LocalizableValue name, string number, string vetName)
            : base(id, name)
        {
            this.number = number;
            this.vetName = vetName;
        }

        /// <summary>
        /// Leaves number and vetName null as well as type and date at their defaults.
        /// </summary>
        public Certificate(System.Guid id, LocalizableValue name)
            : base(id, name)
        {
        }

        public bool Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }

        public System.Nullable<System.DateTime> Date
        {
            get
            {
                return date;
            }
            set
            {
                date = value;
            }
        }

        public string Number
        {
            get
            {
                return number;
            }
            set
            {
                number = value;
            }
        }

        public string VetName
        {
            get
            {
                return vetName;
            }
            set
            {
                vetName = value;
            }
        }
    }
}
