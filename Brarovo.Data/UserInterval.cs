/*
 * Links a User to an optional date range; either end may be null, and no ordering between the two
 * dates is checked.
 */
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Mappings;
using System;

namespace Brarovo.Data
{
    [DataClass("UserInterval")]
    public class UserInterval {

        private System.Nullable<System.DateTime> dateTo;
        private System.Nullable<System.DateTime> dateFrom;
        private Brarovo.Data.User user;

        protected UserInterval() {
        }

        /// <summary>
        /// Parameters run dateTo before dateFrom, the reverse of the usual order, so positional
        /// calls must pass the To date first to avoid swapping the range.
        /// </summary>
        public UserInterval(System.Nullable<System.DateTime> dateTo, System.Nullable<System.DateTime> dateFrom, Brarovo.Data.User user){
            this.dateTo = dateTo;
            this.dateFrom = dateFrom;
            this.user = user;
        }

        public System.Nullable<System.DateTime> DateTo {
            get {
                return dateTo;
            }
            set {
                dateTo = value;
            }
        }
        public System.Nullable<System.DateTime> DateFrom {
            get {
                return dateFrom;
            }
            set {
                dateFrom = value;
            }
        }
        public Brarovo.Data.User User {
            get {
                return user;
            }
            set {
                user = value;
            }
        }
    }
}
