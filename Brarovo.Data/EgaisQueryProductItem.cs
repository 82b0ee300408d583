using System;
using Brarovo.Framework.Data;


namespace Brarovo.Data
{
    /// <summary>
    /// Элемент запроса справки о продукции
    /// </summary>
    [DataClass("EgaisQueryProductItem")]
    public class EgaisQueryProductItem : EgaisAbstractDocumentItem
    {
        /// <summary>
        /// Forwards everything to EgaisAbstractDocumentItem. No fields are added.
        /// </summary>
        protected EgaisQueryProductItem()
        {
        }

        /// <summary>
        /// Создает элемент запроса справки о продукции
        /// </summary>
        /// <param name="id">id элемента запроса</param>
        /// <param name="num">Порядковый номер</param>
        /// <param name="supplierProduct">Товар поставщика</param>
        /// <param name="amountUnit">Единица измерения товара</param>
        /// <param name="containerId">Id справочника типов продукции</param>
        /// <param name="productInfo">Информация об алкогольной продукции</param>
        public EgaisQueryProductItem(Guid id, Int32 num, Product supplierProduct, MeasureUnit amountUnit, Guid? containerId, EgaisProductInfo productInfo) : base(id, num, supplierProduct, amountUnit, containerId, productInfo)
        {
        }

        /// <summary>
        /// Создает элемент запроса справки о продукции
        /// </summary>
        /// <param name="id">id элемента запроса</param>
        /// <param name="productInfo">Информация об алкогольной продукции</param>
        public EgaisQueryProductItem(Guid id, EgaisProductInfo productInfo) : base(id, productInfo)
        {
        }
    }
}
