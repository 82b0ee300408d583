using Brarovo.Framework.Data;

namespace Brarovo.Data {
    /// <summary>
    /// Статус скидочного блюда. Запись с блюдом могла быть уже обработана сервером, а могла и нет.
    /// Если эта запись обработана, то у соответствующей строки может измениться расчет скидки.
    /// </summary>
    [DataClassAttribute("DiscountItemStatus")]
    public enum DiscountItemStatus {
        /// <summary>
        /// NEW means the server has not yet processed the record, so the discount calculation may
        /// still change.
        /// </summary>
        NEW,
        PROCESSED,
        /// <summary>The discount is applied to the order (the cash server's card discounts).</summary>
        Applied,
        /// <summary>The discount was taken off the order.</summary>
        Removed,
    }
}
