/*
 * Holds the split items for one PaymentSplitMode as a read-only observable collection with a
 * settable selection; Update's reset flag defaults to false.
 */
using System;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment
{
    public interface ISplitPaymentsBetweenGuestsModel
    {
        PaymentSplitMode SplitMode { get; }
        void Update(Boolean reset = false);
        IReadOnlyObservableCollection<ISplitInfoBase> Items { get; }
        ISplitInfoBase SelectedItem { get; set; }
    }
}
