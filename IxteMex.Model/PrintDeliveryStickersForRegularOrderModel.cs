/*
 * Backs a dialog that asks how many delivery stickers to print for one product, holding the
 * product name for display and a count input that the constructor limits to 1 through 999.
 */
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;
using Brarovo.Framework;

namespace IxteMex.Model
{
    internal sealed class PrintDeliveryStickersForRegularOrderModel : DisposableModelBase<PrintDeliveryStickersForRegularOrderModel>,
        IPrintDeliveryStickersForRegularOrderModel
    {
        public string LocalizedName { get; }
        public INumberValueInputModel StickersAmount { get; set; }

        public PrintDeliveryStickersForRegularOrderModel(string productName)
        {
            // The name is stored exactly as passed in; no localization lookup happens here.
            LocalizedName = productName;

            // The count must be from 1 to 999 and starts at 1, so zero stickers cannot be entered.
            StickersAmount = new ValueInput.NumberValueInputModel
            {
                Mode = NumberValueInputModelMode.Count,
                MaxValue = 999,
                MinValue = 1,
                DefaultValue = 1,
                AllowZeroValue = false,
            };
        }
    }
}
