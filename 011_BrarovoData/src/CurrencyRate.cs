/*
 * Holds a rate for one currency entity, optionally bounded by a from/to date pair handed to the
 * keyed time-table base class. Both data constructors set the currency and rate the same way and
 * differ only in whether dates reach the base.
 */
using System;

using JetBrains.Annotations;

using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Класс, описывающий отношение курса к валюте для диапазона дат
    /// </summary>
    [DataClass("CurrencyRate")]
    public class CurrencyRate : AbstractKeyedTimeTableItem
    {
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public CurrencyRate()
        {
        }

        /// <summary>
        /// Either date may be null; the nulls are passed to the base constructor unchanged.
        /// </summary>
        public CurrencyRate( Guid id, DateTime? dateFrom, DateTime? dateTo, CurrencyEntity currency, decimal rate ) : base( id, dateFrom, dateTo )
        {
            this.currency = currency;
            this.rate = rate;
        }

        public CurrencyRate( Guid id, CurrencyEntity currency, decimal rate ) : base( id )
        {
            this.currency = currency;
            this.rate = rate;
        }

        [NotNullField]
        private CurrencyEntity currency;

        [NotNull]
        public CurrencyEntity Currency
        {
            get { return currency; }
            set {
                if( value == null ){
                    // A null assignment throws here, but the constructors write the field
                    // directly, so this check does not run there.
                    throw new ArgumentNullException( "value", "Unable to assign null to property marked as NotNull" );
                }
                currency = value; 
            }
        }

        [HasDefaultValue]
        private decimal rate;

        public decimal Rate
        {
            get { return rate; }
            set { rate = value; }
        }
    }
}
