using System;

using JetBrains.Annotations;

using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// DTO-класс, описывающий отношение курса к валюте для диапазона дат
    /// </summary>
    [DataClass("CurrencyRateDto")]
    public class CurrencyRateDto
    {
        /// <summary>
        /// Protected, so an empty instance comes only from a subclass or from reflection.
        /// </summary>
        protected CurrencyRateDto( ) {
        }

        /// <summary>
        /// Either argument may be null. Both dates stay null until they are set.
        /// </summary>
        public CurrencyRateDto( Guid? currencyId, decimal? rate ) {
            this.currencyId = currencyId;
            this.rate = rate;
        }

        private Guid? currencyId;

        public Guid? CurrencyId {
            get { return currencyId; }
            set { currencyId = value; }
        }

        private decimal? rate;

        public decimal? Rate {
            get { return rate; }
            set { rate = value; }
        }

        /// <summary>
        /// Дата начала действия курса. 
        /// Если задано значение null, то используется дата и время по умолчанию.
        /// </summary>
		private DateTime? dateFrom = null;

        /// <summary>
        /// Дата начала действия курса. 
        /// </summary>
        /// <value>
        /// If assigned null, default date and time will be used instead.
        /// </value>
		public DateTime? DateFrom {
            // Null is stored unchanged, and this class substitutes no default date.
            get { return dateFrom; }
            set { dateFrom = value; }
		}

        /// <summary>
        /// Дата окончания действия курса. 
        /// </summary>
        /// <value>
        /// If assigned null, default date and time will be used instead.
        /// </value>
        private DateTime? dateTo = null;

        /// <summary>
        /// Дата окончания действия курса. 
        /// </summary>
        /// <value> If assigned null, default date and time will be used instead.
        /// </value>
		public DateTime? DateTo {
            // Null is stored unchanged, as with DateFrom. Nothing here checks that DateTo falls
            // after DateFrom.
            get { return dateTo; }
            set { dateTo = value; }
		}
    }
}
