using System.Collections.Generic;
using Brarovo.Common;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Результат сохранения/подтверждения/отмены подтверждения приходной накладной в ЕГАИС.
    /// </summary>
    [DataClassAttribute("EgaisInvoiceSaveResult")]
    public class EgaisInvoiceSaveResult
    {
        #region Поля
        /// <summary>
        /// Успешно ли сохранен документ 
        /// </summary>
        private bool invoiceSaved;
        /// <summary>
        /// Альтернативный номер документа, предлагаемый бизнес логикой в случае занятости основного 
        /// </summary>
        private string otherSuggestedNumber;
        /// <summary>
        /// Сообщение об ошибке
        /// </summary>
        private string errorMessage;
        /// <summary>
        /// Дополнительная информация
        /// </summary>
	    private string additionalInfo;
        /// <summary>
        /// Список товаров с сопоставленным им кодом алкогольной продукции к удалению
        /// </summary>
        private Dictionary<Product, string> productsWithAlcCodeToRemove;
        /// <summary>
        /// Список товаров с сопоставленным им кодом алкогольной продукции для добавлению
        /// </summary>
        private Dictionary<Product, string> productsWithAlcCodeToAdd;
        /// <summary>
        /// Список товаров из прайс-листа ЕГАИС к удалению
        /// </summary>
        private Dictionary<Product, SupplierPriceListItem> priceItemsToRemove;
        /// <summary>
        /// Список товаров из прайс-листа ЕГАИС для добавлению
        /// </summary>
        private Dictionary<Product, SupplierPriceListItem> priceItemsToAdd;
        #endregion

        #region Конструкторы
        protected EgaisInvoiceSaveResult()
        {
		}

        /// <summary>
        /// Конструктор инициализации объекта
        /// </summary>
        public EgaisInvoiceSaveResult(bool invoiceSaved, string otherSuggestedNumber, string errorMessage, string additionalInfo)
        {
            // The four dictionaries stay null until set, so callers must check for null before
            // reading them.
            this.invoiceSaved = invoiceSaved;
            this.otherSuggestedNumber = otherSuggestedNumber;
            this.errorMessage = errorMessage;
            this.additionalInfo = additionalInfo;
        }
        #endregion

        #region Свойства
        /// <summary>
        /// Успешно ли сохранен документ 
        /// </summary>
        public bool InvoiceSaved
        {
            get { return invoiceSaved; }
            set { invoiceSaved = value; }
        }
        /// <summary>
        /// Альтернативный номер документа, предлагаемый бизнес логикой в случае занятости основного 
        /// </summary>
        public string OtherSuggestedNumber
        {
            // Only meaningful when the save failed because the number is already taken.
            get { return otherSuggestedNumber; }
            set { otherSuggestedNumber = value; }
        }
        /// <summary>
        /// Сообщение об ошибке
        /// </summary>
        public string ErrorMessage
        {
            get { return errorMessage; }
            set { errorMessage = value; }
        }

        /// <summary>
        /// Дополнительная информация
        /// </summary>
	    public string AdditionalInfo
	    {
		    get { return additionalInfo; }
		    set { additionalInfo = value; }
        }
        /// <summary>
        /// Список товаров с сопоставленным им кодом алкогольной продукции к удалению
        /// </summary>
        public Dictionary<Product, string> ProductsWithAlcCodeToRemove
        {
            // Removal and addition maps are separate; a product may appear in both when its code
            // is replaced.
            get { return productsWithAlcCodeToRemove; }
            set { productsWithAlcCodeToRemove = value; }
        }
        /// <summary>
        /// Список товаров с сопоставленным им кодом алкогольной продукции для добавлению
        /// </summary>
        public Dictionary<Product, string> ProductsWithAlcCodeToAdd
        {
            get { return productsWithAlcCodeToAdd; }
            set { productsWithAlcCodeToAdd = value; }
        }
        /// <summary>
        /// Список товаров из прайс-листа ЕГАИС к удалению
        /// </summary>
        public Dictionary<Product, SupplierPriceListItem> PriceItemsToRemove
        {
            get { return priceItemsToRemove; }
            set { priceItemsToRemove = value; }
        }
        /// <summary>
        /// Список товаров из прайс-листа ЕГАИС для добавлению
        /// </summary>
        public Dictionary<Product, SupplierPriceListItem> PriceItemsToAdd
        {
            get { return priceItemsToAdd; }
            set { priceItemsToAdd = value; }
        }
        #endregion
    }
}
