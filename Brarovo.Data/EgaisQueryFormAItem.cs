using System;
using Brarovo.Framework.Data;


namespace Brarovo.Data
{
    /// <summary>
    /// Элемент запроса документа формы А
    /// </summary>
    [DataClass("EgaisQueryFormAItem")]
    public class EgaisQueryFormAItem : EgaisAbstractDocumentItem
    {
        /// <summary>
        /// Each item only forwards its arguments to EgaisAbstractDocumentItem. The short overload
        /// passes just the id and the product info.
        /// </summary>
        protected EgaisQueryFormAItem()
        {
        }

        /// <summary>
        /// Создает элемент запроса документа формы А
        /// </summary>
        /// <param name="id">id элемента запроса</param>
        /// <param name="num">Порядковый номер</param>
        /// <param name="supplierProduct">Товар поставщика</param>
        /// <param name="amountUnit">Единица измерения товара</param>
        /// <param name="containerId">Id справочника типов продукции</param>
        /// <param name="productInfo">Информация об алкогольной продукции</param>
        public EgaisQueryFormAItem(Guid id, Int32 num, Product supplierProduct, MeasureUnit amountUnit, Guid? containerId, EgaisProductInfo productInfo) : base(id, num, supplierProduct, amountUnit, containerId, productInfo)
        {
        }

        /// <summary>
        /// Создает элемент запроса документа формы А
        /// </summary>
        /// <param name="id">id элемента запроса</param>
        /// <param name="productInfo">Информация об алкогольной продукции</param>
        public EgaisQueryFormAItem(Guid id, EgaisProductInfo productInfo) : base(id, productInfo)
        {
        }
    }
}
