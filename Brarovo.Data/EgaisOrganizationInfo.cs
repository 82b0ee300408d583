/*
 * Describes one organization as a flat record. It holds a nullable retail flag, identity and
 * client registration ids, an organization type, full and short names, five identifier strings
 * (inn, kpp, tsnum, unp, rnn) and an address. Each member is a plain field behind a pass-through
 * property, and no value is checked here. EgaisConstraints holds INN and KPP length and pattern
 * entries, but this class does not apply them. The full constructor assigns every field.
 */
using System;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Serialization.XML;

namespace Brarovo.Data
{
    [DataClass("EgaisOrganizationInfo")]
    public class EgaisOrganizationInfo
    {
        #region EGAIS_ORGANIZATION_INFO.IS_RETAIL
        /// <summary>
        /// Nullable, so it has three states: true, false, or not known (null).
        /// </summary>
        private bool? isRetail;

        public bool? IsRetail
        {
            get { return isRetail; }
            set { isRetail = value; }
        }
        #endregion
        #region EGAIS_ORGANIZATION_INFO.IDENTITY_ID
        private string identityId;

        public string IdentityId
        {
            get { return identityId; }
            set { identityId = value; }
        }
        #endregion
        #region EGAIS_ORGANIZATION_INFO.EGAIS_ORGANIZATION_TYPE
        /// <summary>
        /// Holds one of the EgaisOrganizationType instances, or null when not set.
        /// </summary>
        private EgaisOrganizationType egaisOrganizationType;

        public EgaisOrganizationType EgaisOrganizationType
        {
            get { return egaisOrganizationType; }
            set { egaisOrganizationType = value; }
        }
        #endregion
        #region EGAIS_ORGANIZATION_INFO.CLIENT_REG_ID
        private string clientRegId;

        public string ClientRegId
        {
            get { return clientRegId; }
            set { clientRegId = value; }
        }
        #endregion
        #region EGAIS_ORGANIZATION_INFO.FULL_NAME
        private string fullName;

        public string FullName
        {
            get { return fullName; }
            set { fullName = value; }
        }
        #endregion
        #region EGAIS_ORGANIZATION_INFO.SHORT_NAME
        private string shortName;

        public string ShortName
        {
            get { return shortName; }
            set { shortName = value; }
        }
        #endregion
        #region EGAIS_ORGANIZATION_INFO.INN
        /// <summary>
        /// Kept as a string, so leading zeros survive. A 10- or 12-digit value fits
        /// EgaisConstraints.INN, but nothing here enforces that.
        /// </summary>
        private string inn;

        public string Inn
        {
            get { return inn; }
            set { inn = value; }
        }
        #endregion
        #region EGAIS_ORGANIZATION_INFO.KPP
        /// <summary>
        /// EgaisConstraints.KPP describes exactly nine digits, but any string, including null, is
        /// stored here.
        /// </summary>
        private string kpp;

        public string Kpp
        {
            get { return kpp; }
            set { kpp = value; }
        }
        #endregion
        #region EGAIS_ORGANIZATION_INFO.TSNUM
        /// <summary>
        /// The tsnum, unp and rnn identifiers are free strings with no constraint attached in this
        /// class.
        /// </summary>
        private string tsnum;

        public string Tsnum
        {
            get { return tsnum; }
            set { tsnum = value; }
        }
        #endregion
        #region EGAIS_ORGANIZATION_INFO.UNP
        private string unp;

        public string Unp
        {
            get { return unp; }
            set { unp = value; }
        }
        #endregion
        #region EGAIS_ORGANIZATION_INFO.RNN
        private string rnn;

        public string Rnn
        {
            get { return rnn; }
            set { rnn = value; }
        }
        #endregion
        #region EGAIS_ORGANIZATION_INFO.ADDRESS
        /// <summary>
        /// Stored by reference, so edits to the passed EgaisAddress object show through this
        /// record.
        /// </summary>
        private EgaisAddress address;

        public EgaisAddress Address
        {
            get { return address; }
            set { address = value; }
        }
        #endregion

        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public EgaisOrganizationInfo() {
        }

        /// <summary>
        /// Assigns all twelve arguments to the fields of the same name without checks. Since most
        /// are strings, swapping two at a call site still compiles, so argument order must be kept.
        /// </summary>
        public EgaisOrganizationInfo(bool? isRetail, string identityId, EgaisOrganizationType egaisOrganizationType, string clientRegId, string fullName, string shortName, string inn, string kpp, string tsnum, string unp, string rnn, EgaisAddress address)
        {
            this.isRetail = isRetail;
            this.identityId = identityId;
            this.egaisOrganizationType = egaisOrganizationType;
            this.clientRegId = clientRegId;
            this.fullName = fullName;
            this.shortName = shortName;
            this.inn = inn;
            this.kpp = kpp;
            this.tsnum = tsnum;
            this.unp = unp;
            this.rnn = rnn;
            this.address = address;
        }
    }
}
