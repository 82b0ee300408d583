using System;
using Brarovo.Framework.Data;


namespace Brarovo.Data
{
    /// <summary>
    /// Элемент запроса повторной отправки УПД
    /// </summary>
    [DataClass("EgaisQueryResendInvoiceItem")]
    public class EgaisQueryResendInvoiceItem : EgaisAbstractDocumentItem
    {
        /// <summary>
        /// Adds nothing to EgaisAbstractDocumentItem. The constructors only forward their
        /// arguments.
        /// </summary>
        protected EgaisQueryResendInvoiceItem()
        {
        }

        /// <summary>
        /// Создает элемент запроса повторной отправки УПД
        /// </summary>
        /// <param name="id">id элемента запроса</param>
        /// <param name="num">Порядковый номер</param>
        /// <param name="supplierProduct">Товар поставщика</param>
        /// <param name="amountUnit">Единица измерения товара</param>
        /// <param name="containerId">Id справочника типов продукции</param>
        /// <param name="productInfo">Информация об алкогольной продукции</param>
        public EgaisQueryResendInvoiceItem(Guid id, Int32 num, Product supplierProduct, MeasureUnit amountUnit, Guid? containerId, EgaisProductInfo productInfo) : base(id, num, supplierProduct, amountUnit, containerId, productInfo)
        {
        }

        /// <summary>
        /// Создает элемент запроса повторной отправки УПД
        /// </summary>
        /// <param name="id">id элемента запроса</param>
        /// <param name="productInfo">Информация об алкогольной продукции</param>
        public EgaisQueryResendInvoiceItem(Guid id, EgaisProductInfo productInfo) : base(id, productInfo)
        {
        }
    }
}
