/*
 * Bundles license data and braratroBiz connection state, each as a text payload paired with an
 * integer hash, plus an optional expiry time. The hashes are stored as given; nothing here
 * computes or checks them.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    ///     Информация о лицензии и состоянии braratroBiz-подключения
    /// </summary>
    [DataClass("LicenseInfoResult")]
    public class LicenseInfoResult
    {
        private int licenseHash;
        private string licenseData;
        private int stateHash;
        private string stateData;
        /// <summary>
        /// A null validTill leaves the expiry unset. The parameterless constructor also leaves both
        /// hashes at 0 and both texts null.
        /// </summary>
        private DateTime? validTill;

        public LicenseInfoResult()
        {
        }

        /// <summary>
        /// Arguments are stored as passed, in the order license hash, license data, state hash,
        /// state data.
        /// </summary>
        public LicenseInfoResult(int licenseHash, string licenseData, int stateHash, string stateData, DateTime? validTill)
        {
            this.licenseHash = licenseHash;
            this.licenseData = licenseData;
            this.stateHash = stateHash;
            this.stateData = stateData;
            this.validTill = validTill;
        }

        public int LicenseHash
        {
            get { return licenseHash; }
            set { licenseHash = value; }
        }

        public string LicenseData
        {
            get { return licenseData; }
            set { licenseData = value; }
        }

        public int StateHash
        {
            get { return stateHash; }
            set { stateHash = value; }
        }

        public string StateData
        {
            get { return stateData; }
            set { stateData = value; }
        }

        public DateTime? ValidTill
        {
            get { return validTill; }
            set { validTill = value; }
        }
    }
}
