/*
 * Declares the state for unsealing an Egais mark: three option lists, for write-off types, actions
 * and organizations, each paired with a settable selection, plus a product filter, the chosen
 * product and a message.
 */
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces {
    public interface IEgaisMarkUnsealModel : System.IDisposable {
        IProductTreeFilter Filter { get; }

        int CountOperations { get; set; }

        IReadOnlyCollection<EgaisShopWriteoffType> WriteoffTypes { get; }

        IReadOnlyCollection<EgaisUnsealEventAction> Actions { get; }

        IReadOnlyCollection<IEgaisSettingsItem> Organizations { get; }

        EgaisShopWriteoffType SelectedWriteoffType { get; set; }

        EgaisUnsealEventAction SelectedAction { get; set; }

        IEgaisSettingsItem SelectedOrganization { get; set; }

        IEgaisProductInfo SelectedProduct { get; set; }

        /// <summary>
        /// Kept apart from SelectedProduct; both are settable and have different types.
        /// </summary>
        IProduct SelectedRmsProduct { get; set; }

        string Message { get; set; }

        MessageType MessageType { get; set; }

        bool ProgressBarVisible { get; set; }
    }
}
