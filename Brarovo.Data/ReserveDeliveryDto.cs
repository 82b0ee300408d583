/*
 * Abstract base for reserve transfer objects that carries only an optional prepayment sum. The sum
 * is null when none is given, and subclasses such as ReserveDto pass it through the protected
 * constructor.
 */
using Brarovo.Framework.Common.Data;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("ReserveDeliveryDto")]
    public abstract class ReserveDeliveryDto
    {
        private decimal? prepaySum;

        protected ReserveDeliveryDto()
        {
        }

        protected ReserveDeliveryDto(decimal? prepaySum)
        {
            this.prepaySum = prepaySum;
        }
        /// <summary>
        /// Сумма предоплаты
        /// </summary>
        public decimal? PrepaySum
        {
            get
            {
                return prepaySum;
            }
            set
            {
                prepaySum = value;
            }
        }
    }
}
