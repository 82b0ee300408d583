using System;
using Brarovo.Framework.Data;


namespace Brarovo.Data
{
    /// <summary>
    /// Элемент запроса неподтвержденных УПД
    /// </summary>
    [DataClass("EgaisQueryNotAnsweredInvoicesItem")]
    public class EgaisQueryNotAnsweredInvoicesItem : EgaisAbstractDocumentItem
    {
        /// <summary>
        /// Дата УПД
        /// </summary>
        private DateTime wbDate;

        /// <summary>
        /// Номер ТТН
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private String wbNumber = "";

        /// <summary>
        /// Регистрационный номер ТТН
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private String wbRegId = "";

        /// <summary>
        /// ИНН или ФСРАР-ИД поставщика
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private String senderRarId = "";

        /// <summary>
        /// Here the string fields are "" and wbDate is default(DateTime), because DateTime is a
        /// value type and cannot be null.
        /// </summary>
        protected EgaisQueryNotAnsweredInvoicesItem()
        {
        }

        /// <summary>
        /// Создает элемент запроса неподтвержденных УПД
        /// </summary>
        /// <param name="id">id элемента запроса</param>
        /// <param name="num">Порядковый номер</param>
        /// <param name="supplierProduct">Товар поставщика</param>
        /// <param name="amountUnit">Единица измерения товара</param>
        /// <param name="containerId">Id справочника типов продукции</param>
        /// <param name="productInfo">Информация об алкогольной продукции</param>
        /// <param name="wbDate">Дата УПД</param>
        /// <param name="wbNumber">Номер ТТН</param>
        /// <param name="wbRegId">Регистрационный номер ТТН</param>
        /// <param name="senderRarId">ИНН или ФСРАР-ИД поставщика</param>
        public EgaisQueryNotAnsweredInvoicesItem(Guid id, Int32 num, Product supplierProduct, MeasureUnit amountUnit, Guid? containerId, EgaisProductInfo productInfo, DateTime wbDate, String wbNumber, String wbRegId, String senderRarId) : base(id, num, supplierProduct, amountUnit, containerId, productInfo)
        {
            // None of the four fields is checked for null here. Only the setters enforce NotNull.
            this.wbDate = wbDate;
            this.wbNumber = wbNumber;
            this.wbRegId = wbRegId;
            this.senderRarId = senderRarId;
        }

        /// <summary>
        /// Создает элемент запроса неподтвержденных УПД
        /// </summary>
        /// <param name="id">id элемента запроса</param>
        /// <param name="productInfo">Информация об алкогольной продукции</param>
        /// <param name="wbDate">Дата УПД</param>
        /// <param name="wbNumber">Номер ТТН</param>
        /// <param name="wbRegId">Регистрационный номер ТТН</param>
        /// <param name="senderRarId">ИНН или ФСРАР-ИД поставщика</param>
        public EgaisQueryNotAnsweredInvoicesItem(Guid id, EgaisProductInfo productInfo, DateTime wbDate, String wbNumber, String wbRegId, String senderRarId) : base(id, productInfo)
        {
            this.wbDate = wbDate;
            this.wbNumber = wbNumber;
            this.wbRegId = wbRegId;
            this.senderRarId = senderRarId;
        }

        /// <summary>
        /// Дата УПД
        /// </summary>
        public DateTime WbDate
        {
            get
            {
                // This field is never null. An unset date reads as DateTime.MinValue.
                return wbDate;
            }
            set
            {
                wbDate = value;
            }
        }

        /// <summary>
        /// Номер ТТН
        /// </summary>
        public String WbNumber
        {
            get
            {
                return wbNumber;
            }
            set
            {
                // The WbNumber, WbRegId and SenderRarId setters all reject null and accept "".
                if (value == null)
                {
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                wbNumber = value;
            }
        }

        /// <summary>
        /// Регистрационный номер ТТН
        /// </summary>
        public String WbRegId
        {
            get
            {
                return wbRegId;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                wbRegId = value;
            }
        }

        /// <summary>
        /// ИНН или ФСРАР-ИД поставщика
        /// </summary>
        public String SenderRarId
        {
            get
            {
                return senderRarId;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                senderRarId = value;
            }
        }
    }
}
