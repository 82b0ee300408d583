using System;
using Brarovo.Framework.Common.Collections;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Schema;
using Brarovo.Common.Localization;
using Brarovo.ServerAPI;

using LinqDataContext=System.Data.Linq.DataContext;
using Brarovo.Data;


namespace Brarovo.Data {
    /// <summary>
    /// Значение комиссии агрегатора
    /// </summary>
    [DataClass("AggregatorCommissionValue")]
    public partial class AggregatorCommissionValue {
    
        /// <summary>
        /// Optional partial hook run at the end of each constructor; with no implementation the
        /// call compiles away.
        /// </summary>
        partial void InitFields();

    
        private DateTime? dateFrom;


        /// <summary>
        /// A decimal with no assigned default starts at 0, which is what the deserializing
        /// constructor leaves when the field is absent from the payload.
        /// </summary>
        [HasDefaultValue]
        private decimal percentage;


        /// <summary>
        /// Конструктор вызывается из механизма десериализации
        /// (Framework.Data.Serialization.DtoDeserializer)
        /// </summary>
        protected AggregatorCommissionValue()
            : base()
        {
            // Protected, so only the deserializer or a subclass can build an empty value; DateFrom
            // stays null and Percentage stays 0.
            this.InitFields();
        }


        /// <summary>
        /// Создает экземпляр класса с данными.
        /// </summary>
        public AggregatorCommissionValue(
            DateTime? dateFrom,
            Decimal percentage
        ) : base() {
            this.dateFrom = dateFrom;
            this.percentage = percentage;
            this.InitFields();
        }


        /// <summary>
        /// Создает экземпляр класса с данными, заполняя только обязательные поля.
        /// Необязательные поля устанавливаются в значения по умолчанию.
        /// </summary>
        public AggregatorCommissionValue(
            Decimal percentage
        ) : base() {
            // DateFrom is left null here, so a value made this way carries no start date.
            this.percentage = percentage;
            this.InitFields();
        }


        /// <summary>
        /// Дата действия с
        /// </summary>
        public DateTime? DateFrom{
            get{
                return this.dateFrom;
            }
            set{
                this.dateFrom = value;
            }
        }


        /// <summary>
        /// процент выплаты
        /// </summary>
        public Decimal Percentage{
            get{
                return this.percentage;
            }
            set{
                this.percentage = value;
            }
        }
    }
}
