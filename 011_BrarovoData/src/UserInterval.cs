/*
 * Holds a pair of nullable dates and a User reference as one data record registered under the name
 * "UserInterval". Each value comes from the constructor or its property setter and is returned as
 * stored, with no check of null or of which date comes first.
 */
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Versioning;

namespace Brarovo.Data {
    [DataClassAttribute("UserInterval")]
    public class UserInterval {
        private System.DateTime? dateTo;
        private System.DateTime? dateFrom;
        private User user;

        /// <exclude/>
        protected UserInterval() {
        } // constructor

        /// <exclude/>
        public UserInterval(System.DateTime? dateTo, System.DateTime? dateFrom, User user) {
            // The constructor takes dateTo before dateFrom, so positional arguments given in
            // from-then-to order end up swapped without any error.
            this.dateTo = dateTo;
            this.dateFrom = dateFrom;
            this.user = user;
        } // constructor

        #region Properties

        public System.DateTime? DateTo {
            get {
                return dateTo;
            }
            set {
                dateTo = value;
            }
        } // DateTo

        public System.DateTime? DateFrom {
            get {
                return dateFrom;
            }
            set {
                dateFrom = value;
            }
        } // DateFrom

        public User User {
            get {
                return user;
            }
            set {
                user = value;
            }
        } // User

        #endregion

    } // UserInterval
} // namespace Brarovo.Data
