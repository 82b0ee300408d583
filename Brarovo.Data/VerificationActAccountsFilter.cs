/*
 * Chooses accounts for a verification act, either through an explicit AccountList or through the
 * UseAllLiabilitiesAccounts flag. The list starts null rather than empty. The two settings are
 * stored independently, so a filter can carry both at once.
 */
using System.Collections.Generic;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("VerificationActAccountsFilter")]
    public class VerificationActAccountsFilter
    {
        #region Constructors

        public VerificationActAccountsFilter(bool useAllLiabilitiesAccounts)
        {
            this.useAllLiabilitiesAccounts = useAllLiabilitiesAccounts;
        }

        public VerificationActAccountsFilter()
        {
        }
        #endregion

        #region Properties

        /// <summary>
        /// Null until it is assigned. Unlike the other collections in this namespace, it is
        /// settable and is not created up front.
        /// </summary>
        List<Account> accountList;

        public List<Account> AccountList
        {
            get { return accountList; }
            set { accountList = value; }
        }
        bool useAllLiabilitiesAccounts;

        public bool UseAllLiabilitiesAccounts
        {
            get { return useAllLiabilitiesAccounts; }
            set { useAllLiabilitiesAccounts = value; }
        }
        #endregion
    }
}
