using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.PriceList;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CompoundOrderItems
{
    /// <summary>
    /// Creation arguments for a compound dish; product, section and modifier schema are required,
    /// the price list document may be null.
    /// </summary>
    public sealed class CompoundItemCreateParams
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="product">Продукт.</param>
        /// <param name="amount">Количество.</param>
        /// <param name="section">Зал.</param>
        /// <param name="modifierSchema">Схема модификаторов.</param>
        /// <param name="selectedPriceListDocument">Выбранный документ прайс-листа по расписанию.</param>
        /// <param name="useBasePriceListDocument">Использовать базовый прайс-лист?</param>
        /// <param name="priceListDocumentId">Id выбранного документа по расписанию.</param>
        /// <param name="guestId">Id посетителя ресторана.</param>
        public CompoundItemCreateParams(IProduct product, decimal amount, IRestaurantSection section, IModifierSchema modifierSchema,
            IPriceListDocument selectedPriceListDocument, bool useBasePriceListDocument, Guid? priceListDocumentId, Guid guestId)
        {
            if (product == null)
                throw new ArgumentNullException(nameof(product));
            if (section == null)
                throw new ArgumentNullException(nameof(section));
            if (modifierSchema == null)
                throw new ArgumentNullException(nameof(modifierSchema));
            
            Product = product;
            Amount = amount;
            Section = section;
            ModifierSchema = modifierSchema;
            // The selected document and UseBasePriceListDocument are stored independently; nothing
            // here checks they agree.
            SelectedPriceListDocument = selectedPriceListDocument;
            UseBasePriceListDocument = useBasePriceListDocument;
            PriceListDocumentId = priceListDocumentId;
            GuestId = guestId;
        }

        /// <summary>
        /// Для составного блюда.
        /// </summary>
        public IProduct Product { get; }

        /// <summary>
        /// Amount is not validated, so zero or negative values pass through.
        /// </summary>
        public decimal Amount { get; }
        
        public IRestaurantSection Section { get; }
        
        public IModifierSchema ModifierSchema { get; }

        /// <summary>
        /// Прайс-лист по расписанию.
        /// </summary>
        public IPriceListDocument SelectedPriceListDocument { get; }

        /// <summary>
        /// Использовать базовый прайс-лист?
        /// </summary>
        public bool UseBasePriceListDocument { get; }

        /// <summary>
        /// Id выбранного прайс-листа.
        /// </summary>
        public Guid? PriceListDocumentId { get; }

        /// <summary>
        /// Id текущего гостя.
        /// </summary>
        public Guid GuestId { get; }
    }
}
