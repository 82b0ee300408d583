using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Настройки сортировки товаров в порядке FIFO.
    /// </summary>
    [DataClassAttribute("EgaisFifoSortValue")]
    public class EgaisFifoSortValue
    {
        #region Поля
        /// <summary>
        /// Дата внесения записи в подсистему.
        /// </summary>
        private DateTime date;
        /// <summary>
        /// Номер документа из которого получена запись.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private string documentNumber = "";
        /// <summary>
        /// Пометка строки в документе.
        /// </summary>
        private int itemNumber;
        #endregion

        #region Конструкторы
        protected EgaisFifoSortValue()
        {
        }

        /// <summary>
        /// Конструктор созадния объекта.
        /// </summary>
        public EgaisFifoSortValue(DateTime date, string documentNumber, int itemNumber)
        {
            // Sort order is by date, then by document number, then by item number within the
            // document.
            this.date = date;
            // The constructor does not null-check the document number, although the setter does.
            this.documentNumber = documentNumber;
            this.itemNumber = itemNumber;
        }
        #endregion

        #region Свойства
        /// <summary>
        /// Дата проведения документа
        /// </summary>
        public DateTime Date
        {
            get { return date; }
            set { date = value; }
        }

        /// <summary>
        /// Номер документа
        /// </summary>
        public string DocumentNumber
        {
            get { return documentNumber; }
            set { documentNumber = value ?? throw new ArgumentNullException(nameof(value), "Unable to assign null to property marked as NotNull"); }
        }
        /// <summary>
        /// Номер позиции в документе
        /// </summary>
        public int ItemNumber
        {
            get { return itemNumber; }
            set { itemNumber = value; }
        }
        #endregion
    }
}
