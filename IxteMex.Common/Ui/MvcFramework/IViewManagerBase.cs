/*
 * Declares what a view manager offers: a back-navigation flag, a message box, a buttons popup and
 * chooser popups whose results come back as Maybe values or a ChooserSearchResult.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls.Primitives;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using Brarovo.Framework.Common;

namespace IxteMex.Common.Ui.MvcFramework
{
    public interface IViewManagerBase
    {
        bool CanNavigateBack { get; }

        IMessageBox MessageBox { get; }

        Maybe<TObj> ShowChooserPopup<TObj>(IEnumerable<TObj> items, string title);

        Maybe<T> ShowChooserPopup<T>(IEnumerable<T> items, Func<T, string> nameFunc, string title, object help = null);

        /// <summary>
        /// The selectedItem parameter is a Maybe, so a chooser can be opened with or without a
        /// preselected item.
        /// </summary>
        Maybe<T> ShowChooserPopup<T>(IEnumerable<T> items, Maybe<T> selectedItem, Func<T, string> nameFunc, string title, object help = null);

        void ShowButtonsPopup(IEnumerable<ButtonBase> buttons, Action<ButtonBase> clickAction, string title);

        ChooserSearchResult<TObj> ShowChooserWithSearchPopup<TObj>(IReadOnlyCollection<TObj> items, Func<TObj, string> selector, string title) where TObj : class;
    }
}
