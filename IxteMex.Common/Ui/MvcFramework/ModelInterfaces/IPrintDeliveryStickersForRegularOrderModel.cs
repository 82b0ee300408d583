/*
 * Sticker printing prompt for a regular order: a localized name and a numeric input for the
 * sticker count.
 */
using System;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IPrintDeliveryStickersForRegularOrderModel: IDisposable
    {
        String LocalizedName { get; }

        INumberValueInputModel StickersAmount { get; }
    }
}
