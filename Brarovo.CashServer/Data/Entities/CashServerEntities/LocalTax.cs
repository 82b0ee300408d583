/*
 * Holds local tax definitions and the tax summaries computed from them. LocalTax carries a tax's
 * settings and converts back to the data-layer object. LocalTaxInfo records one tax's percentages
 * and sums, with an optional VAT part. LocalTaxSettings resolves five tax slots from a
 * deserialization cache. LocalTaxInfo sums can be recomputed from a taxable base with SetTaxSums
 * and then shifted by a rounding amount with RoundSum.
 */
using System;
using System.Collections.Generic;
using Brarovo.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common.XmlSerialization.DataContractDeserializer.Attributes;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Attributes.DataAccess;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;
using Brarovo.Framework.Common.Currency;
using DepartmentProductCategoryKey = Brarovo.CashServer.Services.Data.DepartmentProductCategoryKey;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
    [ServerRootEntity]
    public sealed partial class LocalTax : ServerEntity, IRmsAssignable<Brarovo.Data.LocalTax>, IRmsCompatible<Brarovo.Data.LocalTax>, ILocalTax
    {
        private LocalizableString name;

        public string Name
        {
            get
            {
                return name.Value;
            }
        }

        /// <summary>
        /// Включен ли налог в стоимость блюда
        /// </summary>
        public bool IncludedInPrice { get; private set; }

        /// <summary>
        /// Активен ли налог по подразделениям.
        /// </summary>
        public Dictionary<IDepartment, bool> IsActiveByDepartment { get; private set; }

        /// <summary>
        /// Включается ли налог блюда в общую базу для расчета налогов
        /// </summary>
        public bool IncludeDishVatInCalculationBase { get; private set; }

        /// <summary>
        /// Определяет, включается ли налог в расчет другого налога.
        /// </summary>
        public Dictionary<ILocalTax, bool> IncludedLocalTaxes { get; private set; }

        /// <summary>
        /// Категория налога
        /// </summary>
        public ITaxCategory TaxCategory { get; private set; }

        /// <summary>
        /// Применяется ли налог для данного типа заказа
        /// </summary>
        public System.Collections.Generic.HashSet<IOrderType> OrderTypes { get; private set; }

        /// <summary>
        /// Ставка налога для отдела и категории
        /// </summary>
        public System.Collections.Generic.IReadOnlyDictionary<DepartmentProductCategoryKey, decimal> PercentByCategoryByDepartment { get; private set; }

        public Brarovo.Data.LocalTax ConvertTo()
        {
            // Only the common persisted fields, the name and the two inclusion flags are set on
            // the result.
            Brarovo.Data.LocalTax result = this.CreatePersistedEntityWithCommonFields<Brarovo.Data.LocalTax>();

            // The name is carried over as the single string from name.Value, wrapped in a new
            // LocalizableValue.
            result.Name = new LocalizableValue(Name);
            result.IncludedInPrice = IncludedInPrice;
            result.IncludeDishVatInCalculationBase = IncludeDishVatInCalculationBase;
            return result;
        }
    }

    /// <summary>
    /// Summarises one tax: the configured and calculated percentages, a single and a total sum, and
    /// a VAT part whose sum exists only when a VAT percent is given.
    /// </summary>
    public sealed class LocalTaxInfo : IRmsCompatible<Brarovo.Data.LocalTaxInfo>, ILocalTaxInfo
    {
        /// <summary>
        /// Налог
        /// </summary>
        [DefaultType(typeof(LocalTax))]
        public ILocalTax LocalTax { get; private set; }

        /// <summary>
        /// % налога (без НДС)
        /// </summary>
        public decimal Percent { get; private set; }

        /// <summary>
        /// Расчетный % налога (без НДС) 
        /// </summary>
        public decimal CalculatedPercent { get; private set; }

        /// <summary>
        /// Сумма налога (без НДС)
        /// </summary>
        [DefaultType(typeof(TaxSumEntry))]
        public ITaxSumEntry Sum { get; private set; }
        
        /// <summary>
        /// % НДС
        /// </summary>
        public decimal? VatPercent
        {
            get; private set;
        }

        /// <summary>
        /// Расчетный % НДС
        /// </summary>
        public decimal? CalculatedVatPercent
        {
            get; private set;
        }

        /// <summary>
        /// Сумма НДС
        /// </summary>
        [DefaultType(typeof(TaxSumEntry))]
        public ITaxSumEntry VatSum
        {
            get; private set;
        }

        /// <summary>
        /// Private конструктор для десериализации
        /// </summary>		
        private LocalTaxInfo()
        {
        }

        /// <summary>
        /// Конструктор резюме по налогу с НДС
        /// </summary>		
        public LocalTaxInfo([NotNull] ILocalTax localTax,
            decimal percent, decimal calculatedPercent,
            decimal sumSingle, decimal sumTotal,
            decimal? vatPercent, decimal? calculatedVatPercent, decimal? vatSumSingle, decimal? vatSumTotal)
        {
            if (localTax == null)
            {
                throw new ArgumentNullException(nameof(localTax));
            }

            // The tax sum is always built from the two sums passed in, whatever the percent.
            TaxSumEntry sum = new TaxSumEntry(sumSingle, sumTotal);
            // VatSum is created only when vatPercent has a value, and a missing VAT sum then
            // becomes 0. When vatPercent is null, the VAT sums passed in are ignored and VatSum
            // stays null.
            TaxSumEntry vatSum = vatPercent.HasValue ? new TaxSumEntry(vatSumSingle.GetValueOrDefault(), vatSumTotal.GetValueOrDefault()) : null;

            LocalTax = localTax;
            Percent = percent;
            CalculatedPercent = calculatedPercent;
            Sum = sum;
            VatPercent = vatPercent;
            CalculatedVatPercent = calculatedVatPercent;
            VatSum = vatSum;
        }

        Brarovo.Data.LocalTaxInfo IRmsCompatible<Brarovo.Data.LocalTaxInfo>.ConvertTo()
        {
            // LocalTax is cast to the concrete class, so any other ILocalTax implementation throws
            // InvalidCastException. NullSafeConvertTo is then applied to the result of the cast.
            Brarovo.Data.LocalTaxInfo result = new Brarovo.Data.LocalTaxInfo(((LocalTax)LocalTax).NullSafeConvertTo());

            result.Percent = Percent;
            // Only the configured percentages and the total sums are copied. The calculated
            // percentages and single sums are not, and a null VatSum gives a null VAT sum.
            result.Sum = Sum.Total;
            result.VatPercent = VatPercent;
            result.VatSum = VatSum?.Total;
            return result;
        }

        /// <summary>
        /// Вычисляет суммы налогов в таргет валюте заказа, если они до сих пор не вычислены.
        /// </summary>
        /// <param name="sumExcludingTaxesSum">Суммы, от которых считается налог.</param>
        public void SetTaxSums([NotNull] ITaxSumEntry sumExcludingTaxesSum)
        {
            // Both sums come from the calculated percent, not the configured one, and are rounded
            // per currency. Example: a base of 150 single and 300 total at a calculated percent of
            // 10 gives 15 and 30 before rounding.
            var sumSingle = CurrencyHelper.CurrencySpecificMoneyRound(sumExcludingTaxesSum.Single * CalculatedPercent / 100, false);
            var sumTotal = CurrencyHelper.CurrencySpecificMoneyRound(sumExcludingTaxesSum.Total * CalculatedPercent / 100, false);
            Sum = new TaxSumEntry(sumSingle, sumTotal);

            // The VAT sum is rebuilt only when both VAT percents have values. Otherwise the
            // previous VatSum, which may be null, is kept.
            if (VatPercent.HasValue && CalculatedVatPercent != null)
            {
                var vatSumSingle = CurrencyHelper.CurrencySpecificMoneyRound(sumExcludingTaxesSum.Single * CalculatedVatPercent.Value / 100, false);
                var vatSumTotal = CurrencyHelper.CurrencySpecificMoneyRound(sumExcludingTaxesSum.Total * CalculatedVatPercent.Value / 100, false);
                VatSum = new TaxSumEntry(vatSumSingle, vatSumTotal);
            }
        }

        /// <summary>
        /// Округляет налоговые суммы.
        /// </summary>		
        /// <param name="roundingValue">Значение округления.</param>		
        public void RoundSum(decimal roundingValue)
        {
            // The rounding value is always added to the total. The single sum gets it only when it
            // equalled the total. Example: sums of 15 and 15 with a rounding value of 0.3 become
            // 15.3 and 15.3, while 15 and 30 become 15 and 30.3.
            var sumSingle = Sum.Single;
            var sumTotal = Sum.Total;

            // Округляем корректно при округлении меньше 1.
            if (sumSingle == sumTotal)
            {
                sumSingle += roundingValue;
            }
            sumTotal += roundingValue;

            Sum = new TaxSumEntry(sumSingle, sumTotal);
        }
    }

    /// <summary>
    /// Five optional tax slots, set once through init accessors. The internal constructor leaves
    /// every slot null.
    /// </summary>
    public class LocalTaxSettings : ILocalTaxSettings
    {
        public ILocalTax LocalTax1 {get; init;}
        public ILocalTax LocalTax2 {get; init;}
        public ILocalTax LocalTax3 {get; init;}
        public ILocalTax LocalTax4 {get; init;}
        public ILocalTax LocalTax5 {get; init;}

        internal LocalTaxSettings()
        {
        }

        /// <summary>
        /// A null source throws before any slot is read. Each of the five slots is then resolved
        /// independently through the cache by the same lookup.
        /// </summary>
        public LocalTaxSettings(Brarovo.Data.LocalTaxSettings source, IDeserializationContext cache)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }


            LocalTax1 = cache.GetServerEntityForIfNotNull<LocalTax, Brarovo.Data.LocalTax>(source.LocalTax1);
            LocalTax2 = cache.GetServerEntityForIfNotNull<LocalTax, Brarovo.Data.LocalTax>(source.LocalTax2);
            LocalTax3 = cache.GetServerEntityForIfNotNull<LocalTax, Brarovo.Data.LocalTax>(source.LocalTax3);
            LocalTax4 = cache.GetServerEntityForIfNotNull<LocalTax, Brarovo.Data.LocalTax>(source.LocalTax4);
            LocalTax5 = cache.GetServerEntityForIfNotNull<LocalTax, Brarovo.Data.LocalTax>(source.LocalTax5);
        }
    }
}
