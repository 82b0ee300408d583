/*
 * Pairs a store reference, wrapped in ByValue, with a flag for internal transfers and an optional
 * GLN. The public constructor sets the store and the flag. Gln stays null until it is assigned,
 * and the protected constructor leaves the flag false.
 */
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Data;
using Brarovo.Framework;

namespace Brarovo.Data
{
    [DataClass("StoreInfo")]
    public class StoreInfo
    {
        private ByValue<Store> store;

        public ByValue<Store> Store
        {
            get { return store; }
            set { store = value; }
        }

        private bool useForInternalTransfers;

        public bool UseForInternalTransfers
        {
            get { return useForInternalTransfers; }
            set { useForInternalTransfers = value; }
        }

        private string gln;

        public string Gln
        {
            get { return gln; }
            set { gln = value; }
        }


        #region Constructors

        protected StoreInfo()
        {
        }

        public StoreInfo(ByValue<Store> store, bool useForInternalTransfers)
        {
            this.store = store;
            this.useForInternalTransfers = useForInternalTransfers;
        }

        #endregion

    }
}
