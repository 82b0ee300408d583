using Brarovo.Data.Properties;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// CashDrawer Holder
    /// </summary>
    [DataClass("CashDrawerHolder")]
    public class CashDrawerHolder
    {
        private CashDrawerDevice cashDrawerDevice;
        /// <summary>
        /// Owned CashDrawerDevice
        /// </summary>
        public CashDrawerDevice CashDrawerDevice
        {
            get { return cashDrawerDevice; }
            set { cashDrawerDevice = value; }
        }

        /// <summary>
        /// Zero by default; the property summary says it is used when printing receipts.
        /// </summary>
        [HasDefaultValue]
        private int rank;
        /// <summary>
        /// Rank of the CashDrawerDevice. Used for printing receipts.
        /// </summary>
        public int Rank
        {
            get { return rank; }
            set { rank = value; }
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            // A holder with no device stands for the internal drawer, so the localized internal
            // name is shown instead of a device name.
            return cashDrawerDevice == null ? Resources.InternalCashDrawerName : cashDrawerDevice.NameLocal;
        }
    }
}
