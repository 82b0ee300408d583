using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Единица торговой транзакции.
    /// </summary>
    [DataClassAttribute("EgaisTransactionPart")]
    public class EgaisTransactionPart : CachedEntity
    {
        #region Поля
        /// <summary>
        /// Ключ, уникальный для одного документа, создаётся автоматически.
        /// </summary>
        [NotNullField]
        private EgaisTransactionPartKey key;
        /// <summary>
        /// Дата проведения. Для накладных на выпуск - дата выпуска
        /// </summary>
        private DateTime dateIncoming;
        /// <summary>
        /// Количество в единицах измерения.
        /// </summary>
        [HasDefaultValue]
        private decimal quantityChange;
        /// <summary>
        /// Остаток количества в единицах измерения.
        /// </summary>
        [HasDefaultValue]
        private decimal quantityRemain;
        /// <summary>
        /// Ожидаемое количество (согласно данным таре).
        /// </summary>
        private decimal? quantityTotalExpected;
        /// <summary>
        /// Сумма в валюте.
        /// </summary>
        [HasDefaultValue]
        private decimal amountChange;
        /// <summary>
        /// Остаток суммы в валюте.
        /// </summary>
        [HasDefaultValue]
        private decimal amountRemain;
        /// <summary>
        /// Тип документа, который вызвал транзакцию.
        /// </summary>
        [NotNullField]
        private EgaisDocumentTypes documentType;
        /// <summary>
        /// Id документа, в котором также в единицах измерения выражается количество.
        /// </summary>
        private Guid documentId;
        /// <summary>
        /// Id строка документа.
        /// </summary>
        private Guid documentItemId;
        /// <summary>
        /// Номер документа из которого получена запись.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private string documentNumber = "";
        /// <summary>
        /// Номер строки документа.
        /// </summary>
        [HasDefaultValue]
        private int documentItemNumber = 1;
        /// <summary>
        /// УЧМ.
        /// </summary>
        private string documentRegId;
        /// <summary>
        /// РАР-идентификатор организации производителя.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private string producerRarId = "";
        /// <summary>
        /// Наименование продукции.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private string productName = "";
        /// <summary>
        /// Признак упакованности.
        /// </summary>
        private bool productIsPacked;
        /// <summary>
        /// Ёмкость единицы измерения.
        /// </summary>
        [HasDefaultValue]
        private decimal productCapacity;

        /// <summary>
        /// Необходимо для разбора событий создания, указывает какая запись создала EgaisTransactionPart
        /// </summary>
        [NotNullField]
        private OperationInfo createdInfo;
        /// <summary>
        /// Информация о создании\модификации.
        /// </summary>
        private OperationInfo modifiedInfo;
        #endregion

        #region Конструкторы
        protected EgaisTransactionPart()
        {
        }

        /// <summary>
        /// Создание единицы транзакции по выпущенным документам.
        /// </summary>
        public EgaisTransactionPart(Guid id, EgaisTransactionPartKey key, DateTime dateIncoming, decimal quantityChange, decimal quantityRemain, decimal? quantityTotalExpected,
            decimal amountChange, decimal amountRemain, EgaisDocumentTypes documentType, Guid documentId, Guid documentItemId, string documentRegId,
            string producerRarId, string productName, bool productIsPacked, decimal productCapacity,
            OperationInfo createdInfo)
            : base(id)
        {
            // Document number and item number are not set here, so they keep their defaults "" and
            // 1.
            this.key = key;
            this.dateIncoming = dateIncoming;
            this.quantityChange = quantityChange;
            this.quantityRemain = quantityRemain;
            this.quantityTotalExpected = quantityTotalExpected;
            this.amountChange = amountChange;
            this.amountRemain = amountRemain;
            this.documentType = documentType;
            this.documentId = documentId;
            this.documentItemId = documentItemId;
            // Only this constructor sets the registration id and the packed flag.
            this.documentRegId = documentRegId;
            this.producerRarId = producerRarId;
            this.productName = productName;
            this.productIsPacked = productIsPacked;
            this.productCapacity = productCapacity;
            this.createdInfo = createdInfo;
        }

        /// <summary>
        /// Создание единицы транзакции по полученным документам.
        /// </summary>
        public EgaisTransactionPart(Guid id, EgaisTransactionPartKey key, DateTime dateIncoming, decimal quantityChange, decimal quantityRemain,
            decimal amountChange, decimal amountRemain, EgaisDocumentTypes documentType, Guid documentId, Guid documentItemId,
            string producerRarId, string productName, decimal productCapacity,
            OperationInfo createdInfo)
            : base(id)
        {
            // This constructor leaves documentRegId null, quantityTotalExpected null and
            // productIsPacked false.
            this.key = key;
            this.dateIncoming = dateIncoming;
            this.quantityChange = quantityChange;
            this.quantityRemain = quantityRemain;
            this.amountChange = amountChange;
            this.amountRemain = amountRemain;
            this.documentType = documentType;
            // The constructors store the key, document type, names and createdInfo without null
            // checks; only the setters enforce the not-null fields.
            this.documentId = documentId;
            this.documentItemId = documentItemId;
            this.producerRarId = producerRarId;
            this.productName = productName;
            this.productCapacity = productCapacity;
            this.createdInfo = createdInfo;
        }
        #endregion

        #region Свойства
        /// <summary>
        /// Ключ, уникальный для одного документа, создаётся автоматически.
        /// </summary>
        public EgaisTransactionPartKey Key
        {
            get { return key; }
            set { key = value ?? throw new ArgumentNullException(nameof(value), "Unable to assign null to property marked as NotNull"); }
        }
        /// <summary>
        /// Дата проведения.
        /// </summary>
        public DateTime DateIncoming
        {
            get { return dateIncoming; }
            set { dateIncoming = value; }
        }
        /// <summary>
        /// Количество в единицах измерения.
        /// </summary>
        public decimal QuantityChange
        {
            get { return quantityChange; }
            set { quantityChange = value; }
        }
        /// <summary>
        /// Остаток количества в единицах измерения.
        /// </summary>
        public decimal QuantityRemain
        {
            get { return quantityRemain; }
            // The remain starts at its constructor value, independent of the change; for example,
            // an incoming part of 10 with 4 consumed holds change 10 and remain 6.
            set { quantityRemain = value; }
        }
        /// <summary>
        /// Ожидаемое количество (согласно данным таре).
        /// </summary>
        public decimal? QuantityTotalExpected
        {
            get { return quantityTotalExpected; }
            // Null means no expected total is known; it is different from zero.
            set { quantityTotalExpected = value; }
        }
        /// <summary>
        /// Сумма в валюте.
        /// </summary>
        public decimal AmountChange
        {
            get { return amountChange; }
            set { amountChange = value; }
        }
        /// <summary>
        /// Остаток суммы в валюте.
        /// </summary>
        public decimal AmountRemain
        {
            get { return amountRemain; }
            set { amountRemain = value; }
        }
        /// <summary>
        /// Тип документа.
        /// </summary>
        public EgaisDocumentTypes DocumentType
        {
            get { return documentType; }
            set { documentType = value ?? throw new ArgumentNullException(nameof(value), "Unable to assign null to property marked as NotNull"); }
        }
        /// <summary>
        /// Id документа.
        /// </summary>
        public Guid DocumentId
        {
            get { return documentId; }
            set { documentId = value; }
        }
        /// <summary>
        /// Id строка документа.
        /// </summary>
        public Guid DocumentItemId
        {
            get { return documentItemId; }
            set { documentItemId = value; }
        }
        /// <summary>
        /// Номер документа из которого получена запись.
        /// </summary>
        public string DocumentNumber
        {
            get { return documentNumber; }
            set { documentNumber = value ?? throw new ArgumentNullException(nameof(value), "Unable to assign null to property marked as NotNull"); }
        }
        /// <summary>
        /// Номер строки документа.
        /// </summary>
        public int DocumentItemNumber
        {
            get { return documentItemNumber; }
            set { documentItemNumber = value; }
        }
        /// <summary>
        /// Регистрационный номер.
        /// </summary>
        public string DocumentRegId
        {
            get { return documentRegId; }
            set { documentRegId = value; }
        }

        /// <summary>
        /// РАР-идентификатор производителя.
        /// </summary>
        public string ProducerRarId
        {
            get { return producerRarId; }
            set { producerRarId = value ?? throw new ArgumentNullException(nameof(value), "Unable to assign null to property marked as NotNull"); }
        }

        /// <summary>
        /// Наименование продукции.
        /// </summary>
        public string ProductName
        {
            get { return productName; }
            set { productName = value ?? throw new ArgumentNullException(nameof(value), "Unable to assign null to property marked as NotNull"); }
        }
        /// <summary>
        /// Признак упакованности.
        /// </summary>
        public bool ProductIsPacked
        {
            get { return productIsPacked; }
            set { productIsPacked = value; }
        }
        /// <summary>
        /// Ёмкость единицы измерения.
        /// </summary>
        public decimal ProductCapacity
        {
            get { return productCapacity; }
            set { productCapacity = value; }
        }
        /// <summary>
        /// Records which operation created this part, for processing creation events; it cannot be
        /// set to null.
        /// </summary>
        public OperationInfo CreatedInfo
        {
            get { return createdInfo; }
            set { createdInfo = value ?? throw new ArgumentNullException(nameof(value), "Unable to assign null to property marked as NotNull"); }
        }
        /// <summary>
        /// Stays null until the part is modified.
        /// </summary>
        public OperationInfo ModifiedInfo
        {
            get { return modifiedInfo; }
            set { modifiedInfo = value; }
        }
        #endregion
    }
}
