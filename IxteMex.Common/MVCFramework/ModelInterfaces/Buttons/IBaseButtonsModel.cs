/*
 * Untyped part of a button dialog: title, help message, column count, close-button text and
 * result, and items as a read-only list and a scroll proxy.
 */
using System;
using IxteMex.Common.CustomControls;
using IxteMex.Common.Helpers.UI.ViewModels;
using IxteMex.Common.MessageBox;
using IxteMex.Localization.ViewableArgumentTypes;
using System.Collections.Generic;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Buttons
{
    public interface IBaseButtonsModel : IDisposable
    {
        IScrollProxyList ItemsProxy { get; }

        IReadOnlyList<IButtonItemModel> ItemsUntyped { get; }

        Object HelpMessage { get; set; }

        Int32 ColumnsCount { get; set; }

        String Title { get; set; }

        String CloseButtonText { get; set; }

        DialogResult CloseButtonResult { get; }
    }
}
