/*
 * Holds a settlement place as two plain strings, an address and a place, with no checks: both
 * start null, and any value, null included, can be set.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{

    [DataClass("SettlementPlace")]
    public class SettlementPlace
    {
        private string address;
        private string place;

        /// <summary>
        /// Адрес места расчетов (ККТ).
        /// </summary>
        public string Address
        {
            get { return address; }
            set { address = value; }
        }

        /// <summary>
        /// Место расчетов (ККТ).
        /// </summary>
        public string Place
        {
            get { return place; }
            set { place = value; }
        }

        public SettlementPlace()
        {
        }

    }
}
