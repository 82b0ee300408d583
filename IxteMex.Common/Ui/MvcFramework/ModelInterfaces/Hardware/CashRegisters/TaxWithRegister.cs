using System.ComponentModel;
using Brarovo.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CashRegisters
{
    /// <summary>
    /// A row of the tax category to device tax grid. A null tax category is the row for items
    /// without a category.
    /// </summary>
    public sealed class TaxWithRegister : INotifyPropertyChanged
    {
        private FiscalRegisterTaxItem taxItem;

        public TaxWithRegister(TaxCategory taxCategory, FiscalRegisterTaxItem taxItem)
        {
            TaxCategory = taxCategory;
            this.taxItem = taxItem;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public TaxCategory TaxCategory { get; }

        /// <summary>
        /// Set when the user picks another device tax; the grid row follows.
        /// </summary>
        public FiscalRegisterTaxItem TaxItem
        {
            get { return taxItem; }
            set
            {
                taxItem = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TaxItem)));
            }
        }
    }
}
