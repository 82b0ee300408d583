/*
 * Pairs a Reserve with the prepayment sum kept by its ReserveDeliveryDto base. The public
 * constructor forwards prepaySum to the base and stores the reserve reference as given, and both
 * are exposed through settable properties.
 */
using Brarovo.Framework.Common.Data;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("ReserveDto")]
    public class ReserveDto: ReserveDeliveryDto
    {
        private Reserve reserve;

        // Для внутреннего использования
        protected ReserveDto() {}
        
        public ReserveDto(decimal? prepaySum, Reserve reserve): base(prepaySum)
        {
            this.reserve = reserve;
        }
        /// <summary>
        /// Резервирование
        /// </summary>
        public Reserve Reserve
        {
            get
            {
                return reserve;
            }
            set
            {
                reserve = value;
            }
        }
    }
}
