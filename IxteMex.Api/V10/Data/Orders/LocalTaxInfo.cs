using System;
using System.Security.Permissions;
using System.Runtime.Serialization;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Exceptions;

namespace IxteMex.Api.V10.Data.Orders
{
    /// <summary>
    /// Информация о локальном (ресторанном) налоге.
    /// </summary>
    [Serializable]
    internal sealed class LocalTaxInfo : ILocalTaxInfo, ISerializable
    {
        /// <summary>
        /// Sum and Percent start at 0, and both VAT fields start at null.
        /// </summary>
        public LocalTaxInfo()
        {
        }

        /// <summary>
        /// Название ресторанного налога.
        /// </summary>
        public String Name { get; set; }

        /// <summary>
        /// Флаг, показывающий, включен ли выбранный ресторанный налог в стоимость позиции, или его еще следует начислить.
        /// </summary>
        public Boolean IsIncludedInPrice { get; set; }

        /// <summary>
        /// Сумма в деньгах налога, уже начисленного на позицию.
        /// Если известен процент налога, но сумма его является производной (для блюд). 
        /// </summary>
        public Decimal Sum { get; set; }

        /// <summary>
        /// Проценты внутреннего налога, начисленного на позицию.
        /// </summary>
        public Decimal Percent { get; set; }

        /// <summary>
        /// Сумма НДС(внешнего налога) начисленного на ресторанные внутренние налоги-акцизы (вычисляется относительно VatPercent).
        /// </summary>
        public Decimal? VatSum { get; set; }

        /// <summary>
        /// Процент НДС(внешнего налога), применяемого для начисления <see cref="LocalTaxInfo.VatSum"/>.
        /// </summary>
        public Decimal? VatPercent { get; set; }

        #region serialization

        /// <summary>
        /// Sum and Percent are both stored. Neither one is recomputed from the other during
        /// reading.
        /// </summary>
        private LocalTaxInfo(SerializationInfo info, StreamingContext context)
        {
            Name = (String)info.GetValue("Name", typeof(String));
            IsIncludedInPrice = (Boolean)info.GetValue("IsIncludedInPrice", typeof(Boolean));
            Sum = (Decimal)info.GetValue("Sum", typeof(Decimal));
            Percent = (Decimal)info.GetValue("Percent", typeof(Decimal));
            // VatSum and VatPercent are nullable. Null is kept as it is, meaning no value was
            // supplied.
            VatSum = (Decimal?)info.GetValue("VatSum", typeof(Decimal?));
            VatPercent = (Decimal?)info.GetValue("VatPercent", typeof(Decimal?));
        }

        /// <summary>
        /// The SerializationFormatter permission is demanded of the direct caller.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            // Name may be null, and AddValue stores a null reference as it is.
            info.AddValue("Name", Name);
            info.AddValue("IsIncludedInPrice", IsIncludedInPrice);
            info.AddValue("Sum", Sum);
            info.AddValue("Percent", Percent);
            info.AddValue("VatSum", VatSum);
            info.AddValue("VatPercent", VatPercent);
        }
        #endregion
    }
}
